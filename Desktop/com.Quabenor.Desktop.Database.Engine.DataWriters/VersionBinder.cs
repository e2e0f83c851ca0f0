using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Reflection;

namespace com.Quabenor.Desktop.Database.Engine.DataWriters
{
    /// <summary>
    /// SerializationBinder implementation which allows for handling different versions of a serialized assembly
    /// </summary>
    public sealed class VersionBinder : SerializationBinder
    {
        /// <summary>
        /// Attempts to extract the version number from an assembly's full name.  Returns empty string if no version was found
        /// </summary>
        /// <param name="fullname">The fullname.</param>
        /// <returns>String of the version</returns>
        public static String GetVersionNumberFromFullName(String fullname)
        {
            if (String.IsNullOrEmpty(fullname))
            {
                return String.Empty;
            }

            //Loop through each comma seperated string
            foreach (String s in fullname.Split(','))
            {
                //If it starts with version= return the rest of the string minus space character (;
                if (s.Trim().StartsWith("VERSION=", StringComparison.InvariantCultureIgnoreCase))
                {
                    String originalVersion = s.Substring(
                        s.IndexOf("VERSION=", StringComparison.InvariantCultureIgnoreCase) + 8);
                    return originalVersion;

                }
            }

            //as nothing was found, return empty string
            return String.Empty;
        }

        /// <summary>
        /// Parses a full name for an assembly or a type name, finding com.Quabenor.Desktop and replacing the nearby "Version" parameter if its
        /// found.  Will return the new full name or the original full name if no "Version" was found nearby.
        /// </summary>
        /// <param name="fullNameToParse">The full name to parse.</param>
        /// <param name="newVersion">The new version.</param>
        /// <returns>Parsed full name</returns>
        public static String InjectVersionInAssemblyOrTypeName(String fullNameToParse, String newVersion)
        {
            //split it up into the string elements
            String[] parts = fullNameToParse.Split(',');
            //For each element in there, we need to check if its the right namespace to have its version parsed
            //and if it, we also check to see the next element has a "Version" on it so we can replace it
            int arrayLoc = -1;
            foreach (String s in parts)
            {
                arrayLoc++;

                if (s.TrimStart().StartsWith("com.Quabenor.Desktop.Database"))
                {
                    //have a database, found it with an array pointer of arrayLoc
                    //Now check the next bit
                    int versionCheck = arrayLoc;
                    //make sure the next wont fall off the end
                    //this element is the namespace, so next one should be assembly
                    if ((parts.Length - 1) >= (versionCheck + 1) && parts[versionCheck + 1].TrimStart().StartsWith("version=", StringComparison.InvariantCultureIgnoreCase))
                    {
                        //thats the "Version" not matches the same index this "com" one is.  Add one to it
                        parts[versionCheck + 1] = " Version=" + newVersion;
                    }
                }
            }
            return String.Join(",", parts);
        }

        /// <summary>
        /// Binds to type.
        /// </summary>
        /// <param name="assemblyName">Name of the assembly.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <returns></returns>
        public override Type BindToType(string assemblyName, string typeName)
        {
            //Get the version number of the entry assembly
            String executingAssemblyFullName = Assembly.GetExecutingAssembly().FullName;
            String executingAssemblyVersion = VersionBinder.GetVersionNumberFromFullName(executingAssemblyFullName);
            String assemblyNameReplaced = VersionBinder.InjectVersionInAssemblyOrTypeName(assemblyName, executingAssemblyVersion);
            String typeNameReplaced = VersionBinder.InjectVersionInAssemblyOrTypeName(typeName, executingAssemblyVersion);
            //Only change the version on types in our assembly, as we cant control others
            //Build the new name

            //Get the type we want
            Type deserializeType = Type.GetType(String.Format("{0}, {1}", typeNameReplaced, assemblyNameReplaced));

            //A database file holds the program's own models and the framework types that they are made of, nothing else
            if (deserializeType != null && !IsDatabaseType(deserializeType))
            {
                throw new SerializationException("Type '" + typeName + "' is not allowed in a database file");
            }
            return deserializeType;
        }

        /// <summary>
        /// The framework types that the models' fields and collections hold
        /// </summary>
        private static readonly Type[] FrameworkTypes = { typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>), typeof(Nullable<>),
            typeof(EqualityComparer<>).Assembly.GetType("System.Collections.Generic.GenericEqualityComparer`1"), typeof(DateTime), typeof(Guid), typeof(PointF), typeof(SizeF) };

        private static bool IsDatabaseType(Type type)
        {
            if (type.IsArray)
            {
                return IsDatabaseType(type.GetElementType());
            }
            Type definition = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
            return (type.IsPrimitive || type == typeof(String) || definition.Assembly == typeof(VersionBinder).Assembly || FrameworkTypes.Contains(definition))
                   && type.GetGenericArguments().All(IsDatabaseType);
        }
    }
}
