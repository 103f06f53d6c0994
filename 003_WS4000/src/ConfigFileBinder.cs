using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;

namespace WS4000
{
    /// <summary>
    /// Lets a config or import file name only this library's own types and the bitmaps its images
    /// are stored as; a file naming any other type is refused.
    /// </summary>
    public sealed class ConfigFileBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            string assembly = new AssemblyName(assemblyName).Name;
            if (assembly == typeof(ConfigData).Assembly.GetName().Name)
            {
                return typeof(ConfigData).Assembly.GetType(typeName, true);
            }
            if (assembly == typeof(Bitmap).Assembly.GetName().Name && typeName == typeof(Bitmap).FullName)
            {
                return typeof(Bitmap);
            }
            throw new SerializationException("The file holds a type that a config file does not: " + typeName);
        }
    }
}
