using System;
using System.Collections.Generic;
using System.Linq;
using Obmevia.Libraries.Common;
using Obmevia.Libraries.Common.Collections;
using Obmevia.Libraries.Common.Queries.Conditions;
using Obmevia.Libraries.Common.Serialization;

namespace Obmevia.Libraries.Common.Queries
{
    /// <summary>
    /// Query criterias.
    /// </summary>
	public sealed class QueryCriterias : ReadOnlyList<CriteriaBlock>, ICriteriaPart, IEquatable<QueryCriterias>
    {
        /// <summary>
        /// Empty criteria
        /// </summary>
        public static readonly QueryCriterias Empty = new QueryCriterias(Enumerable.Empty<CriteriaBlock>());

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryCriterias"/> class.
        /// </summary> 
	    public QueryCriterias(IEnumerable<CriteriaBlock> source) : base(source)
        {
        }

        /// <summary>
        /// Serialization stores the criteria as its standard text, so StandardText must parse back
        /// through CriteriaParser to an equal value.
        /// </summary>
        [SerializeFake]
        static object SerializeFake(QueryCriterias item)
        {
            return item.StandardText;
        }

        [SerializeConstructor]
        static QueryCriterias SerializeConstructor(string text)
        {
            return CriteriaParser.Parse(text);
        }

        /// <summary>
        /// Gets the standard text of this block.
        /// </summary>
        public string StandardText
        {
            // Blocks are joined by single spaces; an empty criteria yields an empty string.
            get { return String.Join(" ", this.Select(x => x.StandardText)); }
        }

        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns></returns>
        public bool Equals(QueryCriterias other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;

            // Comparison is as sets, so block order does not affect equality.
            return this.SetEquals(other);
        }

        /// <summary>
        /// 返回此实例的哈希代码。
        /// </summary>
        /// <returns>
        /// 一个 32 位有符号整数，它是 <see cref="T:System.Object"/> 的哈希代码。
        /// </returns>
        public override int GetHashCode()
        {
            // XOR makes the hash independent of block order, matching the order-insensitive
            // Equals; an empty criteria hashes to 0.
            return this.Aggregate(0, (current, item) => current ^ item.GetHashCode());
        }

        /// <summary>
        /// 确定指定的 <see cref="T:System.Object"/> 是否等于当前的 <see cref="T:System.Object"/>。
        /// </summary>
        /// <returns>
        /// 如果指定的 <see cref="T:System.Object"/> 等于当前的 <see cref="T:System.Object"/>，则为 true；否则为 false。
        /// </returns>
        /// <param name="obj">
        /// 与当前 <see cref="T:System.Object"/> 进行比较的 <see cref="T:System.Object"/>。
        /// </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null)) return false;
            // Objects of any other type cast to null and compare unequal.
            return Equals(obj as QueryCriterias);
        }

        /// <summary>
        /// 返回表示当前对象的字符串
        /// </summary>
        /// <returns>
        /// 表示当前对象的字符串。
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override string ToString()
        {
            return this.StandardText;
        }
    }
}
