/*
 * Base for serialized inspector entries; each one hooks its own handlers into InputProcessor in
 * Register and removes them in Unregister.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace NordaVan.TCore.TInput
{
    [Serializable]
    public abstract class InputProcessorUnityEventsItem
    {
        /// <summary>
        /// Passed along as the registration comment by subclasses.
        /// </summary>
        [SerializeField]
        protected string _sComment;

        public abstract void Register();

        public abstract void Unregister();
    }
}
