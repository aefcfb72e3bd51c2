/*
 * Attribute that carries one string key, set in the constructor and read back through Key.
 */
#region Using Directives

using System;

#endregion

namespace DravoVanSoftware.Common.Visuals.Fitness
{
    public class AssemblyPriviledgedPluginKey : Attribute
    {
        private string key;
        public AssemblyPriviledgedPluginKey(string key)
        {
            this.key = key;
        }

        public string Key
        {
            get { return key; }
        }
    }
}
