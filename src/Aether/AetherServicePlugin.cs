/*
 * Marks a class for the SDK's plugin loader, which registers one instance of it under the given
 * id.
 */
using System;

namespace Aether
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    public class AetherServicePlugin : Attribute
    {
        public readonly string id;

        public AetherServicePlugin(string id)
        {
            this.id = id;
        }
    }
}
