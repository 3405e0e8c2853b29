/*
 * Contract for a named log channel with flags for enabling, halting on error and forwarding, plus
 * plain, warning and error methods.
 */
using System;
 using NordaVan.TCore.TDebug.TLog; 

 namespace NordaVan.TCore.TDebug.TLog { 
	public interface ICustomLogChannel {
		String    ChannelName     { get; }
		Boolean   Enabled         { get; set; }
		Boolean   HaltOnError     { get; set; }
		Boolean   IsDefaultChannel    { get; }
		void ILog(String msg);
		void ILogWarning(String msg);
		void ILogError(String msg);
		Boolean   ForwardMessages { get; set;  }
	}
 } 
