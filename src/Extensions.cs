/*
 * Adds In, which is true when a value equals any of the listed values.
 */
using System;
using System.Linq;

static class Extensions
{
    //If Items = In() replace line with: if(Items.In("string","string2"))
	public static bool In<T>(this T item, params T[] checkValues) {
		return checkValues.Contains( item);
	}
}
