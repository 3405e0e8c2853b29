using System;

namespace NordaVan.TCore.TModel.TCommand {
	/// <summary>
	/// A command whose availability is shared between several owners: each owner (an id 0..63, id 0 being
	/// Available itself) may withhold it, and the command is available only while no owner withholds it.
	/// A temporary value overrides the shared one until RestoreAvailable is called.
	/// </summary>
	public abstract class SharedAvailbilityCommand : ICommand {
		public event Action<bool> AvailabilityChanged;

		/// <summary>
		/// One bit per owner withholding the command; 0 means available.
		/// </summary>
		public long AvailableRaw { get; private set; }

		public abstract bool Undoable { get; }

		public bool Available {
			get {
				if (_availableTemporarily.HasValue) {
					return _availableTemporarily.Value;
				}
				return AvailableRaw == 0;
			}
			set {
				SetAvailableShared(0, value);
			}
		}

		bool? _availableTemporarily;

		public abstract void Execute();

		public abstract void Undo();

		public void SetAvailableShared(byte id, bool value) {
			bool availableBefore = Available;

			long bit = 1L << (id % 64);
			AvailableRaw = value ? (AvailableRaw & ~bit) : (AvailableRaw | bit);

			OnAvailabilityChanged(availableBefore);
		}

		public void SetAvailableTemporarily(bool value) {
			bool availableBefore = Available;
			_availableTemporarily = value;
			OnAvailabilityChanged(availableBefore);
		}

		public void RestoreAvailable() {
			bool availableBefore = Available;
			_availableTemporarily = null;
			OnAvailabilityChanged(availableBefore);
		}

		void OnAvailabilityChanged(bool availableBefore) {
			if (Available != availableBefore && AvailabilityChanged != null) {
				AvailabilityChanged(Available);
			}
		}
	}
}
