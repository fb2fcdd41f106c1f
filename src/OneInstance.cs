/*
 * Holds the window message that a second launch posts to the running help window. The message name
 * joins the entry assembly's Guid attribute and App.m_Culture, so the culture must be set before
 * the id is read.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Interop;
using System.Windows;

namespace HelpSystem
{
	public static class OneInstance
	{
		#region Constants

		public static readonly int WmShowfirstinstance = NativeMethods.RegisterWindowMessage("WM_SHOWFIRSTINSTANCE|{0}{1}",
			ProgramInfo.AssemblyGuid, App.m_Culture);
		#endregion

		static class ProgramInfo
		{
			#region Assembly Attribute Accessors
			/// <summary>
			/// Returns an empty string when the entry assembly has no GuidAttribute, leaving the
			/// culture as the only variable part of the name.
			/// </summary>
			public static string AssemblyGuid
			{
				get
				{
					Object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute), false);
					if (attributes.Length != 0)
					{
						return ((System.Runtime.InteropServices.GuidAttribute)attributes[0]).Value;
					}
					return String.Empty;
				}
			}
			#endregion
		}
	}
}
