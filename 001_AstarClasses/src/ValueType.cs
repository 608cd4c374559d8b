/*
 * Five value kinds numbered 1 to 5; default 0 is unnamed.
 */
using System;

public enum ValueType
{
	None = 1,
	Plus = 2,
	Minus = 3,
	Percent = 4,
	AbsValue = 5,
}
