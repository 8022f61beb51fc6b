/*
 * Copies an ArrayList into a typed List<T>. Any item that can't be cast to T throws
 * InvalidCastException.
 */
using System.Collections;
using System.Collections.Generic;

public static class ArrayListExtensions {

	public static List<T> ToList<T>(this ArrayList arrayList) {
		List<T> list = new List<T>(arrayList.Count);
		foreach (T item in arrayList) {
			list.Add(item);
		}
		return list;
	}
}
