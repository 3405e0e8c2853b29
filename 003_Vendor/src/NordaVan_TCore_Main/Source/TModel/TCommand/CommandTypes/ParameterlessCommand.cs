using System;

namespace NordaVan.TCore.TModel.TCommand {
	public class ParameterlessCommand : SharedAvailbilityCommand {
		/// <summary>
		/// Gets or sets called method.
		/// </summary>
		/// <value>The method.</value>
		public Action Method { get; set; }

		/// <summary>
		/// Gets or sets the method to call when the action is undone.
		/// </summary>
		/// <value>The method undo.</value>
		public Action MethodUndo { get; set; }

		/// <summary>
		/// Undoable depends only on MethodUndo being set.
		/// </summary>
		public override bool Undoable { get { return MethodUndo != null; } }

		/// <summary>
		/// Runs attached method with attached properties
		/// if Available is set to true
		/// </summary>
		public override void Execute() {
			// Execute does nothing while Available is false, but Undo does not check Available.
			if (Available) {
				if (Method != null) {
					Method();
				}
			}
		}

		public override void Undo() {
			if (MethodUndo != null) {
				MethodUndo();
			}
		}

		public override string ToString() {
			// AvailableRaw is printed in base 2, e.g. 5 prints as 101.
			return base.ToString() + " Method: : " + (Method != null ? Method.ToString() : "null") + " Available: " + Available + " AvailableRaw: " + Convert.ToString(AvailableRaw, 2);
		}
	}
}
