/*
 * A DescriptionAttribute whose text is looked up in the resources of resourceType every time
 * Description is read, so the current UI culture applies at that moment.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace ParatiePlusModel
{
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly ResourceManager _resourceManager;

        private readonly string _resourceKey;

        public LocalizedDescriptionAttribute(string resourceKey, Type resourceType)
        {
            _resourceManager = new ResourceManager(resourceType);

            _resourceKey = resourceKey;
        }

        public override string Description
        {
            get
            {
                string displayName = _resourceManager.GetString(_resourceKey);
                // A missing or blank resource shows the key inside double brackets. For example,
                // an unknown key Mode is shown as "[[Mode]]".
                return string.IsNullOrWhiteSpace(displayName) ? string.Format("[[{0}]]", _resourceKey) : displayName;
            }
        }
    }
}
