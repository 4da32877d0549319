/*
 * An exception that carries the enum value a switch did not handle. The constructor rejects null
 * and non-enum values, so the Message getter can call GetType on the stored value without a null
 * check. The message is rebuilt on every read from the value and its enum type's short name.
 */
using System;
using Obmevia.Libraries.Common;

namespace Obmevia.Libraries.Common
{
	/// <summary>
	/// 表示对于指定的枚举类型switch语句中有未处理的值时抛出的异常.
	/// </summary>
	public class UnknownEnumValueException : ApplicationException
	{
		private readonly object _value;

		/// <summary>
		/// 初始化一个UnknownEnumValueException类的实例,指定未知的枚举值.
		/// </summary>
		/// <param name="value">未知的枚举值</param>
		public UnknownEnumValueException(object value)
		{
			if (value == null)
				throw new ArgumentNullException("value");
			// A boxed integer is rejected even if it matches an enum member.
			if (!value.GetType().IsEnum)
				throw new ArgumentException("类型错误,只接受枚举(enum)类型的值.");

			_value = value;
		}

		/// <summary>
		/// 获取指示当前异常的消息.
		/// </summary>
		public override string Message
		{
			get { return "未处理的枚举值{0},类型:{1}.".FormatWith(_value, _value.GetType().Name); }
		}

		/// <summary>
		/// 获取未知的枚举值.
		/// </summary>
		public object Value
		{
			get { return _value; }
		}
	}
}
