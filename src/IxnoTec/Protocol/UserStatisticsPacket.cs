/*
 * Reports a player's statistics: counters for BaikohPlayed, BaikohEarned, suggested questions, invited social
 * friends, duels played and duels won, plus two string-to-string maps, CategoryAnswersDone and
 * CategoryAnswersCorrect. ToBinaryWriter sends seven ints and then both maps through the Barebones
 * writer's dictionary overload. FromBinaryReader reads them back with ReadDictionary in the same
 * order. The default constructor leaves both maps null, so they must be assigned before writing or
 * logging.
 */
using Barebones.Networking;
using System;
using System.Collections.Generic;
using System.Text;

namespace IxnoTec.Protocol
{
    public class UserStatisticsPacket : SerializablePacket
    {
        public int UserId;
        public int BaikohPlayed;
        public int BaikohEarned;
        public int SuggestedQuestionsCount;
        public int CountInvitedSocialFriends;
        public int DuelsPlayed;
        public int DuelsWon;
        public Dictionary<string, string> CategoryAnswersDone;
        public Dictionary<string, string> CategoryAnswersCorrect;

        public UserStatisticsPacket()
        {
        }

        public override void ToBinaryWriter(EndianBinaryWriter writer)
        {
            writer.Write(UserId);
            writer.Write(BaikohPlayed);
            writer.Write(BaikohEarned);
            writer.Write(SuggestedQuestionsCount);
            writer.Write(CountInvitedSocialFriends);
            writer.Write(DuelsPlayed);
            writer.Write(DuelsWon);
            writer.Write(CategoryAnswersDone);
            writer.Write(CategoryAnswersCorrect);
        }

        public override void FromBinaryReader(EndianBinaryReader reader)
        {
            UserId = reader.ReadInt32();
            BaikohPlayed = reader.ReadInt32();
            BaikohEarned = reader.ReadInt32();
            SuggestedQuestionsCount = reader.ReadInt32();
            CountInvitedSocialFriends = reader.ReadInt32();
            DuelsPlayed = reader.ReadInt32();
            DuelsWon = reader.ReadInt32();
            CategoryAnswersDone = reader.ReadDictionary();
            CategoryAnswersCorrect = reader.ReadDictionary();
        }

        /// <summary>
        /// Prints each counter on its own tab-indented line and each map as key:value pairs joined
        /// by commas; for example a map holding key 3 with value 12 prints
        /// CategoryAnswersDone=[3:12]. Both maps are enumerated, so neither may be null here.
        /// </summary>
        public override string ToString()
        {
            StringBuilder objectBuilder = new StringBuilder("{");
            objectBuilder.Append("\n\tUserId=");
            objectBuilder.Append(UserId);
            objectBuilder.Append("\n\tBaikohPlayed=");
            objectBuilder.Append(BaikohPlayed);
            objectBuilder.Append("\n\tBaikohEarned=");
            objectBuilder.Append(BaikohEarned);
            objectBuilder.Append("\n\tSuggestedQuestionsCount=");
            objectBuilder.Append(SuggestedQuestionsCount);
            objectBuilder.Append("\n\tCountInvitedSocialFriends=");
            objectBuilder.Append(CountInvitedSocialFriends);
            objectBuilder.Append("\n\tDuelsPlayed=");
            objectBuilder.Append(DuelsPlayed);
            objectBuilder.Append("\n\tDuelsWon=");
            objectBuilder.Append(DuelsWon);

            List<string> mapList;
            objectBuilder.Append("\n\tCategoryAnswersDone=[");
            mapList = new List<string>(CategoryAnswersDone.Count);
            foreach (var item in CategoryAnswersDone)
            {
                mapList.Add(item.Key + ":" + item.Value);
            }
            objectBuilder.Append(string.Join(",", mapList.ToArray()));
            objectBuilder.Append("]");

            objectBuilder.Append("\n\tCategoryAnswersCorrect=[");
            // The same list is reused for the second map, so it is cleared first; otherwise the
            // done entries would also appear among the correct ones.
            mapList.Clear();
            foreach (var item in CategoryAnswersCorrect)
            {
                mapList.Add(item.Key + ":" + item.Value);
            }
            objectBuilder.Append(string.Join(",", mapList.ToArray()));
            objectBuilder.Append("]}\n");

            return objectBuilder.ToString();
        }
    }
}
