/*
 * Carries a player-proposed quiz question between client and server: the user and category ids,
 * the question text, the answer texts and the index of the right answer. ToBinaryWriter and
 * FromBinaryReader must walk the same field order with the same types, or every later field is
 * misread.
 */
using IxnoTec.Lib.Util;
using Barebones.Networking;

namespace IxnoTec.Protocol
{
    public class ProposedQuestionPacket : SerializablePacket
    {
        const string DELIMITER = "_||_";

        public int UserId;
        public int CategoryId;
        public string QuestionDescription;
        public string[] Answers;
        public byte RightAnswerIndex;

        public ProposedQuestionPacket()
        {
        }

        public override void FromBinaryReader(EndianBinaryReader reader)
        {
            UserId = reader.ReadInt32();
            CategoryId = reader.ReadInt32();
            QuestionDescription = reader.ReadString();
            // The answers cross the wire as one string built by JsonHelper.ArrayToJson, so they
            // are parsed back into an array before RightAnswerIndex, a single byte, is read.
            Answers = JsonHelper.GetJsonArray<string>(reader.ReadString());
            RightAnswerIndex = reader.ReadByte();
        }

        public override void ToBinaryWriter(EndianBinaryWriter writer)
        {
            writer.Write(UserId);
            writer.Write(CategoryId);
            writer.Write(QuestionDescription);
            writer.Write(JsonHelper.ArrayToJson<string>(Answers));
            writer.Write(RightAnswerIndex);
        }
    }
}
