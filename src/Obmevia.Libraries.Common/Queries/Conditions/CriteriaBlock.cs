using System;

namespace Obmevia.Libraries.Common.Queries.Conditions
{
    /// <summary>
    /// A block of query criterias: one term of the query text.
    /// </summary>
    [Serializable]
    public sealed class CriteriaBlock : ICriteriaPart, IEquatable<CriteriaBlock>
    {
        /// <summary>
        /// Readonly, so the hash code cannot change while the block sits in a set or dictionary.
        /// </summary>
        private readonly string _text;

        public CriteriaBlock(string text)
        {
            _text = text;
        }

        /// <summary>
        /// Gets the standard text of this block.
        /// </summary>
        public string StandardText
        {
            get { return _text; }
        }

        public bool Equals(CriteriaBlock other)
        {
            // Ordinal, case-sensitive text comparison; null never equals a block.
            return !ReferenceEquals(other, null) && other.StandardText == StandardText;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CriteriaBlock);
        }

        public override int GetHashCode()
        {
            // Uses only StandardText, so this agrees with Equals.
            return StandardText.GetHashCode();
        }
    }
}
