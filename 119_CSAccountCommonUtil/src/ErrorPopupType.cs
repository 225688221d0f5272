/*
 * Attribute that tags whatever it decorates with one or more PopupType values.
 */
using CSAccount.Common_Util.Widget;
using System;

namespace CSAccount.Common_Util
{
	public class ErrorPopupType : Attribute
	{
		public PopupType[] Type { get; set; }
		public ErrorPopupType(params PopupType[] t)
		{
			Type = t;
		}
	}
}
