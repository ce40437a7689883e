/*
 * Resolves a short type name to a Type by scanning the assemblies loaded in the current AppDomain,
 * and caches every answer, misses included as null. The assembly list is taken once, on the first
 * uncached lookup, so assemblies loaded later are not searched. Names match Type.Name
 * case-sensitively, and the first match in assembly order wins.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Diagramming.Components
{
	/// <summary>
	/// Finds types by name in the loaded assemblies and caches the results.
	/// </summary>
	internal static class TypeLoader
	{
        static TypeLoader()
        {
            cachedTypes = new Dictionary<string, Type>();
        }

        public static Type Load(string name)
        {
            Type cachedType = null;
            
            // A cached null also returns here, so an unknown name is not scanned twice.
            if(cachedTypes.TryGetValue(name, out cachedType))
                return cachedType;

            if (loadedAssemblies == null)
            {
                AppDomain domain = AppDomain.CurrentDomain;
                loadedAssemblies = domain.GetAssemblies();    
            }

            foreach(Assembly assembly in loadedAssemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    // Keeps the types that did load; the failed entries are null, which the check
                    // below skips.
                    types = e.Types;
                }
                foreach(Type type in types)
                {
                    if (type != null && string.Compare(type.Name, name, StringComparison.InvariantCulture) == 0)
                    {
                        cachedTypes.Add(name, type);
                        return type;
                    }
                }
            }
            cachedTypes.Add(name, null);
            return null;
        }

        private static Assembly[] loadedAssemblies;
        private static Dictionary<string, Type> cachedTypes;
        
    }
}
