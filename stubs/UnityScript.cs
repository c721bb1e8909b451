// Stand-in for the UnityScript runtime (Boo.Lang.Runtime and UnityScript.Lang), which no package serves:
// only the members that the scripts in src/ call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static bool EqualityOperator(object left, object right) => Equals(left, right);

		/// <summary>
		/// A UnityScript Array coerced to object[] gives a new array with its items; other values are converted.
		/// </summary>
		public static object Coerce(object value, Type type) =>
			value is UnityScript.Lang.Array array && type == typeof(object[]) ? array.ToBuiltin() : Convert.ChangeType(value, type);
	}
}

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		private readonly List<object> items = new List<object>();

		public int length => items.Count;

		/// <summary>
		/// Throws past the end, as SheetDumper.getRule relies on.
		/// </summary>
		public object this[int index]
		{
			get => items[index];
			set => items[index] = value;
		}

		public void push(object item) => items.Add(item);

		public void Push(object item) => push(item);

		public void splice(int index, int count, object[] inserted)
		{
			items.RemoveRange(index, count);
			items.InsertRange(index, inserted);
		}

		public object[] ToBuiltin() => items.ToArray();

		public IEnumerator GetEnumerator() => items.GetEnumerator();

		public static explicit operator Array(System.Array source)
		{
			var array = new Array();
			foreach (var item in source)
				array.push(item);
			return array;
		}
	}

	public static class UnityBuiltins
	{
		public static int parseInt(string value) => int.Parse(value);
	}

	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object value) => ((IEnumerable)value).GetEnumerator();

		/// <summary>
		/// Writes a changed loop item back; the items here are all references, so there is nothing to write.
		/// </summary>
		public static void Update(IEnumerator enumerator, object item)
		{
		}
	}
}
