/*
 * Returns whatever Value code last assigned, 0 until then; being an auto-property, it is not
 * serialized by Unity.
 */
namespace NordaVan.TCore.TModel.States {
	public class FloatCalculatorModuleStatic : FloatCalculatorModule {
		///////////////// INTERFACE ///////////////// INTERFACE /////////////////

		public float Value { get; set; }

		///////////////// METHODS ///////////////// METHODS /////////////////

		public override float GetValue() {
			return Value;
		}
	}
}
