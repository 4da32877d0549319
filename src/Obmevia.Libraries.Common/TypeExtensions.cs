/*
 * Reflection helpers for System.Type: a cast whose target type is inferred from a sample value,
 * the default value of a type known only at run time, tests of whether a type matches a generic
 * class or interface definition with its type arguments, and a count of base classes.
 * HasGenericDefination picks the class or interface test depending on whether the definition is an
 * interface. Each overload without an out parameter forwards to the one that has it and discards
 * the arguments.
 */
using System;
using System.Linq;
using System.Reflection;
using Obmevia.Libraries.Common.Resharper;

namespace Obmevia.Libraries.Common
{
	/// <summary>
	/// Type类型的扩展方法集合
	/// </summary>
	public static class TypeExtensions
	{
		#region 类型转换

		/// <summary>
		/// 按prototype的类型进行强制类型转换.可解决编译时无法确定泛型参数具体类型的强制类型转换.
		/// </summary>
		/// <typeparam name="T">prototype的类型</typeparam>
		/// <param name="obj">对象</param>
		/// <param name="prototype">模板,只用于确定对象的类型$nbsp;(可以是object类型的null)</param>
		/// <returns>转换后的对象</returns>
		public static T CastByPrototype<T>(object obj, T prototype)
		{
			// T is inferred from the static type of prototype, whose value is not used; a wrong
			// type throws InvalidCastException, and a null obj with a value-type T throws
			// NullReferenceException on unboxing.
			return (T) obj;
		}

		/// <summary>
		/// 获取指定类型的默认值.
		/// </summary>
		/// <remarks>所有的引用类型默认值都一样,所以这里只返回null;int等值类型的默认值都是0.</remarks>
		public static object GetDefaultValue(this Type type)
		{
			// Finds the private Default method by its name string, closes it over type and invokes
			// it, so typeof(int) gives a boxed 0 and any reference type gives null; renaming
			// Default would break this lookup.
			return typeof (TypeExtensions)
				.GetMethod("Default", BindingFlags.Static | BindingFlags.NonPublic)
				.GetGenericMethodDefinition()
				.MakeGenericMethod(type)
				.Invoke(null, new object[0]);
		}

		/// <summary>
		/// Marks the method as used, since it is reached only through reflection.
		/// </summary>
		[UsedImplicitly]
		private static T Default<T>()
		{
			return default(T);
		}

		#endregion

		#region 泛型定义的检查

		/// <summary>
		/// 检查指定的类型是否包含指定的泛型定义(类与接口).
		/// </summary>
		/// <param name="type">要检查的类型</param>
		/// <param name="defination">指定的泛型定义类型,必须是泛型定义</param>
		/// <returns>当类型本身或它的基类或它实现的接口与指定的泛型定义匹配时返回true,否则返回false.</returns>
		public static bool HasGenericDefination(this Type type, Type defination)
		{
			Type[] arguments;
			return type.HasGenericDefination(defination, out arguments);
		}

		/// <summary>
		/// 检查指定的类型是否包含指定的泛型定义(类与接口),并获取类型定义的泛型参数.
		/// </summary>
		/// <param name="type">要检查的类型</param>
		/// <param name="defination">指定的泛型定义类型,必须是泛型定义</param>
		/// <param name="arguments">返回类型定义所用的参数,在返回false时此参数返回null(而不是一个0个成员的数组)</param>
		/// <returns>当类型本身或它的基类或它实现的接口与指定的泛型定义匹配时返回true,否则返回false.</returns>
		public static bool HasGenericDefination(this Type type, Type defination, out Type[] arguments)
		{
			if (type == null)
				throw new ArgumentNullException("type");
			if (defination == null)
				throw new ArgumentNullException("defination");
			// typeof(List<>) passes this check, while a closed type such as typeof(List<int>)
			// throws.
			if (!defination.IsGenericTypeDefinition)
				throw new ArgumentException("argument \"defination\"({0}) is not a generic type defination.".FormatWith(defination));

			return defination.IsInterface ? type.HasGenericInterfaceDefination(defination, out arguments) :
				type.HasGenericClassDefination(defination, out arguments);
		}

		/// <summary>
		/// 检查指定的类型是否包含指定的泛型类(不包括接口)定义.
		/// </summary>
		/// <param name="type">要检查的类型</param>
		/// <param name="defination">指定的泛型定义类型,必须是泛型定义</param>
		/// <returns>当类型本身或它的基类与指定的泛型定义匹配时返回true,否则返回false.</returns>
		public static bool HasGenericClassDefination(this Type type, Type defination)
		{
			Type[] arguments;
			return type.HasGenericClassDefination(defination, out arguments);
		}

		/// <summary>
		/// 检查指定的类型是否包含指定的泛型类(不包括接口)定义,并获取类型定义的泛型参数.
		/// </summary>
		/// <param name="type">要检查的类型</param>
		/// <param name="defination">指定的泛型定义类型,必须是泛型定义</param>
		/// <param name="arguments">返回类型定义所用的参数,在返回false时此参数返回null(而不是一个0个成员的数组)</param>
		/// <returns>当类型本身或它的基类与指定的泛型定义匹配时返回true,否则返回false.</returns>
		public static bool HasGenericClassDefination(this Type type, Type defination, out Type[] arguments)
		{
			if (type == null)
				throw new ArgumentNullException("type");
			if (defination == null)
				throw new ArgumentNullException("defination");
			if (!defination.IsGenericTypeDefinition || defination.IsInterface)
				throw new ArgumentException("argument \"defination\"({0}) is not a generic class defination.".FormatWith(defination));

			// The do-while tests the starting type itself before walking up its base types. For a
			// class Foo deriving from List<int> and the definition List<>, Foo does not match but
			// its base does, so the result is int.
			do
			{
				if (type.IsGenericType && type.GetGenericTypeDefinition() == defination)
				{
					arguments = type.GetGenericArguments();
					return true;
				}
				type = type.BaseType;
			} while (type != null);

			// A failed search gives null, not an empty array.
			arguments = null;
			return false;
		}

		/// <summary>
		/// 检查指定的类型是否实现了指定的泛型接口定义.
		/// </summary>
		/// <param name="type">要检查的类型</param>
		/// <param name="defination">所指定的泛型接口定义类型,必须是泛型接口的泛型定义.</param>
		/// <returns>当类型的接口与指定类型匹配时返回true,否则返回false.</returns>
		public static bool HasGenericInterfaceDefination(this Type type, Type defination)
		{
			Type[] arguments;
			return type.HasGenericInterfaceDefination(defination, out arguments);
		}

		/// <summary>
		/// 检查指定的类型是否实现了指定的泛型接口定义,并获取类型的所用的接口的参数.
		/// </summary>
		/// <param name="type">要检查的类型</param>
		/// <param name="defination">所指定的泛型接口定义类型,必须是泛型接口的泛型定义.</param>
		/// <param name="arguments">返回类型定义所用的参数,在返回false时此参数返回null(而不是一个0个成员的数组)</param>
		/// <returns>当类型的接口与指定类型匹配时返回true,否则返回false.</returns>
		public static bool HasGenericInterfaceDefination(this Type type, Type defination, out Type[] arguments)
		{
			if (type == null)
				throw new ArgumentNullException("type");
			if (defination == null)
				throw new ArgumentNullException("defination");
			if (!defination.IsGenericTypeDefinition || !defination.IsInterface)
				throw new ArgumentException("argument \"defination\"({0}) is not a generic interface defination.".FormatWith(defination));

			//检查类型本身
			if (type.IsGenericType && type.GetGenericTypeDefinition() == defination)
			{
				arguments = type.GetGenericArguments();
				return true;
			}
			//检查它的每一个它实现的接口
			var object_type = type.GetInterfaces()
				.FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == defination);
			// GetInterfaces includes inherited interfaces; a type implementing the definition with
			// several argument sets, such as IEnumerable<int> and IEnumerable<string>, gets
			// whichever comes first, and reflection does not promise any order.
			if (object_type == null)
			{
				arguments = null;
				return false;
			}
			arguments = object_type.GetGenericArguments();
			return true;
		}

		#endregion

		/// <summary>
		/// 获取指定类型的继承深度:object类型的继承深度是0,把object类型作为直接基类的类型的继承深度是1,以此类推;所有的接口类型的继承深度都是1.
		/// </summary>
		public static int InheritDepth(this Type type)
		{
			if (type == null)
				throw new ArgumentNullException("type");

			// Counts the steps up the base chain: typeof(object) gives 0, string gives 1, and int
			// gives 2 through ValueType.
			int depth = 0;
			while (type.BaseType != null)
			{
				depth++;
				type = type.BaseType;
			}
			// An interface has no base type, so the loop leaves depth at 0 with a root other than
			// object, and this step makes it 1.
			if (type != typeof (object))
				depth++;
			return depth;
		}
	}
}
