/*
 * Contract for an executable command that may be undoable. Its availability can be set, changed
 * temporarily and restored, or set per byte id, and an AvailabilityChanged event carries a bool.
 */
using System;
 using UnityEngine; 
 using NordaVan.TCore.TModel.TCommand; 

 namespace NordaVan.TCore.TModel.TCommand { 
	public interface ICommand
	{
		event Action<Boolean> AvailabilityChanged;
		Boolean Undoable { get; }
		Boolean Available { get; set; }
		void Execute();
		void Undo();
		void SetAvailableTemporarily(Boolean value);
		void RestoreAvailable();
		void SetAvailableShared(Byte id, Boolean value);
	}
 } 
