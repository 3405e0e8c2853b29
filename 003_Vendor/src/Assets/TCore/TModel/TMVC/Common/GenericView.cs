/*
 * Base view that, in Start, finds the scene's T component, takes its model and, if
 * InitializeCustom accepts it, calls Register so the subclass can subscribe. OnDestroy always
 * calls Unregister, pairing with Register. Unlike the control classes, Model is set only in Start,
 * so it holds its default until then.
 */
using UnityEngine;
using UnityEngine.Events;
using NordaVan.TCore.TDebug;

namespace NordaVan.TCore.TModel
{
  /*
    ReferenceTypes : GenericView<ReferenceState, MyStateComponent>
    ValueTypes     : GenericView<ValueState, MyStateComponent>
  */
  public abstract class GenericView<S, T> : MonoBehaviour where T : GenericModelComponent<S>
  {
    #region Properties

    //
    // Properties
    // ---------------------------------------------------------------------//
    //

    protected S Model { get; private set; }

    #endregion //Properties

    #region Methods (Unity)

    //
    // Methods (Unity)
    // ---------------------------------------------------------------------//
    //

    void Start()
    {
      Initialize();
    }

    #endregion //Methods (Unity)

    #region Methods (Functions)

    //
    // Methods (Functions)
    // ---------------------------------------------------------------------//
    //

    //Called in Unity Start()
    protected virtual void Initialize()
    {
      // FindObjectOfType ignores inactive objects; with several candidates, Unity returns
      // whichever it finds first.
      T modelComponent = FindObjectOfType<T>();
      if (!DebugHelper.AssertNonNull(modelComponent, "[" + GetType() + ".Initialize] " + typeof(T) + " not found", this))
        return;

      if (!DebugHelper.AssertNonNull(modelComponent.Model, "[" + GetType() + ".Initialize] Model not set", this))
        return;

      Model = modelComponent.Model;
      // Returning false from InitializeCustom keeps Model but skips Register.
      if (InitializeCustom(Model))
      {
        Register(Model);
      }
    }

    //Called in Unity OnDestroy()
    void OnDestroy()
    {
      // Runs even if Initialize bailed out, so in that case Unregister receives a null or default
      // model and must cope with it.
      Unregister(Model);
    }

    //
    // --------------
    //

    protected virtual bool InitializeCustom(S model)
    {
      return true;
    }

    protected virtual void Register(S model)
    {
      // The default Register only unregisters, so an override that calls it before subscribing
      // avoids duplicate listeners if Register runs twice.
      Unregister(model);
    }

    protected abstract void Unregister(S model);

    #endregion Methods (Functions)
  }
}
