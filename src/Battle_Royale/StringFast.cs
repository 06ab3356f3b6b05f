/*
 * Builds text in one reusable StringBuilder: S clears it and writes a number, A appends a string
 * or number, and each returns this for chaining, so S(3).A("/").A(10).ToString() gives "3/10".
 */
using System.Text;

namespace Battle_Royale
{
    public class StringFast
    {
        private readonly StringBuilder builder;

        public StringFast(int capacity)
        {
            builder = new StringBuilder(capacity);
        }

        public StringFast S(int value)
        {
            builder.Clear().Append(value);
            return this;
        }

        public StringFast A(string value)
        {
            builder.Append(value);
            return this;
        }

        public StringFast A(int value)
        {
            builder.Append(value);
            return this;
        }

        public override string ToString()
        {
            return builder.ToString();
        }
    }
}
