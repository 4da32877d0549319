using System;

namespace Obmevia.Libraries.Common.Text
{
    /// <summary>
    /// Reads the characters of a string one by one, keeping track of the position.
    /// </summary>
    public class CharStream
    {
        private readonly string _text;

        public CharStream(string text)
        {
            // Rejected here so that Eof, Peek and Location can rely on _text.
            if (text == null) throw new ArgumentNullException("text");
            _text = text;
        }

        /// <summary>
        /// Gets or sets the index of the next character to read.
        /// </summary>
        public int Index { get; set; }

        public bool Eof
        {
            // Index can be set freely: past the end counts as Eof, but a negative Index does not,
            // and Peek then fails on the string indexer.
            get { return Index >= _text.Length; }
        }

        /// <summary>
        /// Gets the row and column (both starting at 1) of the current position.
        /// </summary>
        public CharLocation Location
        {
            get
            {
                // Clamped so that an Index past the end reports the position at the end of the
                // text.
                var end = Math.Min(Index, _text.Length);
                var row = 1;
                // Starting at -1 makes the column Index + 1 on the first line. "ab\ncd" at Index 4
                // gives row 2 and column 4 - 2 = 2.
                var lineStart = -1;
                for (var i = 0; i < end; i++)
                {
                    // Only '\n' starts a line; the '\r' of "\r\n" counts as a character of the
                    // previous line.
                    if (_text[i] != '\n') continue;
                    row++;
                    lineStart = i;
                }
                return new CharLocation(row, end - lineStart);
            }
        }

        /// <summary>
        /// Returns the next character and moves on.
        /// </summary>
        /// <exception cref="InvalidOperationException">Past the end of the text.</exception>
        public char Read()
        {
            var c = Peek();
            // Advances only after Peek has succeeded, so a failed Read leaves Index unchanged.
            Index++;
            return c;
        }

        /// <summary>
        /// Returns the next character without moving on.
        /// </summary>
        /// <exception cref="InvalidOperationException">Past the end of the text.</exception>
        public char Peek()
        {
            if (Eof) throw new InvalidOperationException("End of the text.");
            return _text[Index];
        }

        public void StepBack()
        {
            // No lower bound: StepBack at 0 makes Index -1.
            Index--;
        }

        public struct CharLocation
        {
            public CharLocation(int row, int column)
                : this()
            {
                Row = row;
                Column = column;
            }

            public int Row { get; private set; }
            public int Column { get; private set; }
        }
    }
}
