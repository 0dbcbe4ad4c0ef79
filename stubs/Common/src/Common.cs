// Replacement of the Common library's array extension and message states, written for this project
// from its callers.
using System;

namespace Common
{
	public static class ArrayExtensions
	{
		/// <summary>
		/// Runs the action on each item with its index.
		/// </summary>
		public static void Foreach<T>(this T[] items, Action<int, T> action)
		{
			for (int i = 0; i < items.Length; i++)
				action(i, items[i]);
		}
	}
}

namespace Common.Enums
{
	/// <summary>
	/// States of a direct message that its receiver has not read yet. Both are the unread state
	/// (no bit set) of the project's bit-flag message state.
	/// </summary>
	public enum MessageState : short
	{
		Sent = 0,
		Received = 0
	}
}
