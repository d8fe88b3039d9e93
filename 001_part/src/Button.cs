/*
 * Internal class with empty constructor and private three-value nested enum.
 */
using System;
using UnityEngine;

internal class Button
{
	public Button()
	{
	}

	private enum Type
	{
		HIGHLIGHT,
		CONTROLSCHEME,
		ETC
	}
}
