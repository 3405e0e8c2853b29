/*
 * Abstract component that supplies one float to FloatCalculator, which calls GetValue on each
 * module during Calculate.
 */
using UnityEngine;

namespace NordaVan.TCore.TModel.States
{
  public abstract class FloatCalculatorModule : MonoBehaviour
  {
    public abstract float GetValue();
  }
}
