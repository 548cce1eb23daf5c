/*
 * Packet reporting a finished game: the game id, then one record for each user, keyed by user id.
 * On the wire the game id is a 32-bit integer followed by a JSON array of the records. The
 * dictionary keys are not written. The reader rebuilds them from each record's UserId, so a key
 * must always equal its record's UserId. Each record holds coins, a result and the rounds that
 * user played.
 */
using Barebones.Networking;
using IxnoTec.Lib.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxnoTec.Protocol
{
    public class GameResultPacket : SerializablePacket
    {
        public enum UserGameResult { Win, Lose, Leave }

        public int GameId;
        /// <summary>
        /// Keyed by UserGame.UserId. Only the values are serialized.
        /// </summary>
        public Dictionary<int, UserGame> UsersGames;

        public GameResultPacket(int gameId)
        {
            GameId = gameId;
            UsersGames = new Dictionary<int, UserGame>();
        }

        public override void FromBinaryReader(EndianBinaryReader reader)
        {
            GameId = reader.ReadInt32();

            // The records arrive as a JSON array and are indexed by UserId. Add throws if two
            // records share a UserId.
            var usersGames = JsonHelper.GetJsonArray<UserGame>(reader.ReadString());
            UsersGames = new Dictionary<int, UserGame>();

            foreach(var userGame in usersGames)
            {
                UsersGames.Add(userGame.UserId, userGame);
            }
        }

        public override void ToBinaryWriter(EndianBinaryWriter writer)
        {
            writer.Write(GameId);

            // Copies the dictionary values into an array because the JSON helper takes arrays. The
            // record order follows the dictionary's enumeration order.
            UserGame[] userGames = new UserGame[UsersGames.Values.Count];
            UsersGames.Values.CopyTo(userGames, 0);
            writer.Write(JsonHelper.ArrayToJson(userGames));
        }
        
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{\n\tGameId=");
            sb.Append(GameId.ToString());
            sb.Append(",\n\tUsersGames=[");

            // Lists every user record, joined with commas, inside tab-indented brackets.
            List<string> objectParams = new List<string>();

            foreach (var usersGame in UsersGames)
                objectParams.Add(usersGame.Value.ToString());

            sb.Append(string.Join(",", objectParams.ToArray()));
            sb.Append("\n\t]\n}");

            return sb.ToString();
        }

        /// <summary>
        /// Data about user game for game finishing
        /// </summary>
        [Serializable]
        public class UserGame
        {
            public int UserId;
            public int Coins;
            public UserGameResult Result;
            public List<Round> Rounds;

            /// <summary>
            /// A new record starts at zero coins with result Leave, so a user whose record is never
            /// updated is reported as having left.
            /// </summary>
            public UserGame(int userId)
            {
                UserId = userId;
                Coins = 0;
                Result = UserGameResult.Leave;
                Rounds = new List<Round>();
            }

            /// <summary>
            /// Appends in call order, so the Rounds list keeps the order in which rounds were
            /// added.
            /// </summary>
            public void AddRound(int roundNumber, int questionId, int answerId, long created)
            {
                Rounds.Add(new Round(roundNumber, questionId, answerId, created));
            }

            public override string ToString()
            {
                StringBuilder sb = new StringBuilder("\n\t{\n\t\tUserId=");
                sb.Append(UserId.ToString());
                sb.Append(",\n\t\tCoins=");
                sb.Append(Coins.ToString());
                sb.Append(",\n\t\tResult=");
                sb.Append(Result.ToString());
                sb.Append(",\n\t\tRounds=[");

                List<string> objectParams = new List<string>();

                foreach (var round in Rounds)
                    objectParams.Add(round.ToString());

                sb.Append(string.Join(",", objectParams.ToArray()));
                sb.Append("\n\t\t]\n\t}");

                return sb.ToString();
            }
        }

        /// <summary>
        /// User's round data
        /// </summary>
        [Serializable]
        public class Round
        {
            public int RoundNumber;     //Round ID
            public int QuestionId;      //Question ID
            public int AnswerId;        //Answer ID
            public long Created;        //Round completion time

            public Round(int roundNumber, int questionId, int answerId, long created)
            {
                RoundNumber = roundNumber;
                QuestionId = questionId;
                AnswerId = answerId;
                Created = created;
            }

            /// <summary>
            /// Nested deeper in tabs than UserGame.ToString so that rounds appear indented under
            /// their user.
            /// </summary>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder("\n\t\t{\n\t\t\tRoundNumber=");
                sb.Append(RoundNumber.ToString());
                sb.Append(",\n\t\t\tQuestionId=");
                sb.Append(QuestionId.ToString());
                sb.Append(",\n\t\t\tAnswerId=[");
                sb.Append(AnswerId.ToString());
                sb.Append(",\n\t\t\tCreated=");
                sb.Append(Created.ToString());
                sb.Append("\n\t\t}");

                return sb.ToString();
            }
        }
    }
}
