using UnityEngine;

namespace Ralmero
{
    /// <summary>
    /// Keeps the first instance registered per type T; later ones are refused but not destroyed
    /// here.
    /// </summary>
    public abstract class RalmeroSingleton<T> : RalmeroObject where T : Object
    {
        private static T inst;
        protected static T instance
        {
            get
            {
                return inst;
            }
        }
        /// <summary>
        /// Apply singlton by using this method in Awake() in deribed class. 
        /// </summary>
        /// <param name="_singleton">A pointer to the class which is extended with singleton.</param>
        /// <returns>a boolean value indicating whether it'll be a new singleton.</returns>
        protected bool EstablishRalmeroSingleton(T _singleton)
        {
            // Returns false for every later caller, so the caller decides what to do with a
            // duplicate.
            if (instance != null) { return false; }
            inst = _singleton;
            return true;
        }
    }
}
