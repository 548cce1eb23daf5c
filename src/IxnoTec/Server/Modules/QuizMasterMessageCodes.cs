/*
 * Numbers the request kinds as 16-bit operation codes, one value per member.
 */
namespace IxnoTec.Server.Modules
{
    /// <summary>
    /// Operation codes of the requests UserClientModule sends to the master server.
    /// </summary>
    public enum QuizMasterMessageCodes : short
    {
        UserGetDetails = 100,
        /// <summary>
        /// Values count up from 100, so UserGetStatistics is 101 and UserGetCount is 125; inserting
        /// or reordering members shifts every later code.
        /// </summary>
        UserGetStatistics,
        UserGetInventory,
        UserGetAvatars,
        UserSendQuestion,
        UserSavePurchase,
        UserGetCategories,
        UserGetQuestion,
        UserRequestSingleplayerQuestion,
        UserSingleplayerInit,
        UserSendUser,
        UserSendUserStatistics,
        UserSendUserInventory,
        UserGetGame,
        UserSendGame,
        UserPurchaseBooster,
        UserPurchaseAvatar,
        UserEquipAvatar,
        UserWatchedAd,
        UserLogOut,
        UserBaikohResult,
        UserBaikohTimer,
        GameMakePrivate,
        UserGetDailyReward,
        UserGetNews,
        UserGetCount
    }
}
