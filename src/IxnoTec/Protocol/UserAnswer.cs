/*
 * Holds one user's answer to one question as a plain value type with no wire methods of its own,
 * plus a log formatter.
 */
using System.Text;

namespace IxnoTec.Protocol
{
    public struct UserAnswer
    {      
        public int UserId;
        public int AnswerId;
        public int QuestionId;
        public int CategoryId;
        public bool isRight;

        public override string ToString()
        {
            // Produces for example {UserId=5, AnswerId=2, QuestionId=10, CategoryId=3,
            // isRight=True}; appending a bool writes True or False.
            StringBuilder methodBuilder = new StringBuilder("{");
            methodBuilder.Append("UserId=");
            methodBuilder.Append(UserId);
            methodBuilder.Append(", AnswerId=");
            methodBuilder.Append(AnswerId);
            methodBuilder.Append(", QuestionId=");
            methodBuilder.Append(QuestionId);
            methodBuilder.Append(", CategoryId=");
            methodBuilder.Append(CategoryId);
            methodBuilder.Append(", isRight=");
            methodBuilder.Append(isRight);
            methodBuilder.Append("}");
            return methodBuilder.ToString();
        }
    }

}
