/*
 * Delivers one quiz question: its category and id, the text, CorrectIdx, an array of answer ids,
 * an array of answer texts and NextCategoryIdx. Each array travels as one JsonHelper string, and
 * the reader parses them back in the order they were written.
 */
using IxnoTec.Lib.Util;
using Barebones.Networking;
using System.Collections.Generic;

namespace IxnoTec.Protocol
{
    public class QuestionPacket : SerializablePacket
    {
        public int CategoryId;
        public int QuestionId;
        public string Question;
        public int CorrectIdx;
        public int[] AnswerIds;
        public string[] Answers;
        public int NextCategoryIdx;

        public QuestionPacket()
        {
        }

        public override void ToBinaryWriter(EndianBinaryWriter writer)
        {
            writer.Write(CategoryId);
            writer.Write(QuestionId);
            writer.Write(Question);
            writer.Write(CorrectIdx);
            writer.Write(JsonHelper.ArrayToJson<int>(AnswerIds));
            writer.Write(JsonHelper.ArrayToJson<string>(Answers));
            writer.Write(NextCategoryIdx);
        }

        public override void FromBinaryReader(EndianBinaryReader reader)
        {
            CategoryId = reader.ReadInt32();
            QuestionId = reader.ReadInt32();
            Question = reader.ReadString();
            CorrectIdx = reader.ReadInt32();
            AnswerIds = JsonHelper.GetJsonArray<int>(reader.ReadString());
            Answers = JsonHelper.GetJsonArray<string>(reader.ReadString());
            NextCategoryIdx = reader.ReadInt32();
        }
        /// <summary>
        /// Reads exactly the first four entries of AnswerIds and Answers, so both arrays must hold
        /// at least four items or the indexing throws, and any extra items are left out. Question
        /// must be non-null because ToString is called on it. Output starts with base.ToString()
        /// and puts each array and NextCategoryIdx on a new line.
        /// </summary>
        public override string ToString()
        {
            List<string> methodParamsList          = new List<string>();
            methodParamsList.Add(base.ToString());
            methodParamsList.Add("CategoryId=" + CategoryId.ToString());
            methodParamsList.Add("QuestionId=" + QuestionId.ToString());
            methodParamsList.Add("Question=" + Question.ToString());
            methodParamsList.Add("CorrectIdx=" + CorrectIdx.ToString());
            methodParamsList.Add(string.Format("\n[AnswerIds= {0}, {1}, {2}, {3}]",
                                                        AnswerIds[0].ToString(), AnswerIds[1].ToString(), AnswerIds[2].ToString(), AnswerIds[3].ToString()));
            methodParamsList.Add(string.Format("\n[Answers= {0}, {1}, {2}, {3}]", Answers[0], Answers[1], Answers[2], Answers[3]));
            methodParamsList.Add("\nNextCategoryIdx=" + NextCategoryIdx.ToString());
            return "{" + string.Join(",", methodParamsList.ToArray()) + "}";
        }
    }
}
