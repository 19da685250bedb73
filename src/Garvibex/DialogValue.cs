/*
 * Result of a dialog pick; both fields default to empty strings, not null.
 */
using System;

namespace Garvibex
{
    public class DialogValue
	{
		public String Dialog = string.Empty;
		public String Sound = string.Empty;
	}
}
