/*
 * An attribute that gives a property extra names, and a helper that builds a lookup from each
 * alias, and from each public property name of a type, to the real property name.
 */
using System;
using System.Collections.Generic;

namespace ParatieAnalysis.Utils
{
    class Alias : System.Attribute
    {
        private string[] _names;

        public Alias(params string[] names)
        {
            Names = names;
        }

        public string[] Names
        {
            get { return _names; }
            set { _names = value; }
        }

        /// <summary>
        /// Aliases are added before the property's own name. Dictionary.Add throws
        /// ArgumentException on any duplicate key. Examples are an alias used on two properties, an
        /// alias equal to another property's name, or an alias equal to its own property's name,
        /// which collides at the self-mapping.
        /// </summary>
        public static Dictionary<string, string> GetAliasListing(Type destinationType)
        {
            System.Reflection.PropertyInfo[] properties = destinationType.GetProperties();
            Dictionary<string, string> listing = new Dictionary<string, string>();

            foreach (System.Reflection.PropertyInfo propertyInfo in properties)
            {
                foreach (var attribute in propertyInfo.GetCustomAttributes(typeof(Alias), true))
                {
                    foreach (string alias in ((Alias)attribute).Names)
                    {
                        listing.Add(alias, propertyInfo.Name);
                    }
                }
                listing.Add(propertyInfo.Name, propertyInfo.Name);
            }

            return listing;
        }
    }
}
