using System;

namespace NordaVan.TCore.TModel.TCommand {
	/// <summary>
	/// Pairs an action and its argument with an optional undo action and undo argument.
	/// </summary>
	public class GenericCommand<T> : SharedAvailbilityCommand {
		/// <summary>
		/// Gets or sets called method.
		/// </summary>
		/// <value>The method.</value>
		public Action<T> Method { get; set; }

		/// <summary>
		/// Gets or sets the method to be called when the action is undone.
		/// </summary>
		/// <value>The method undo.</value>
		public Action<T> MethodUndo { get; set; }

		/// <summary>
		/// Gets or sets method argument passed.
		/// </summary>
		/// <value>The argument.</value>
		public T Argument { get; set; }

		/// <summary>
		/// Gets or sets method argument passed when the action is undone
		/// </summary>
		/// <value>The argument undo.</value>
		public T ArgumentUndo { get; set; }

		/// <summary>
		/// ArgumentUndo stays default(T) unless set, and it is passed to MethodUndo as is.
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
					Method(Argument);
				}
			}
		}

		public override void Undo() {
			if (MethodUndo != null) {
				MethodUndo(ArgumentUndo);
			}
		}

		public override string ToString() {
			return base.ToString() + " Method: : " + (Method != null ? Method.ToString() : "null") + " Argument: " + (Argument != null ? Argument.ToString() : null) + " Available: " + Available;
		}
	}
}
