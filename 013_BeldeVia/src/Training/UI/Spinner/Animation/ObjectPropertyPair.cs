/*
 * Identifies one dependency property on one named element, with value equality so equal pairs hash
 * alike and can serve as keys. Two pairs match when both the name and the property instance are
 * equal.
 */
using System.Windows;

namespace BeldeVia.Training.UI.Spinner.Animation
{
    internal class ObjectPropertyPair
    {
        public ObjectPropertyPair(string targetName, DependencyProperty targetProperty)
        {
            TargetName = targetName;
            TargetProperty = targetProperty;
        }

        public string TargetName { get; set; }
        public DependencyProperty TargetProperty { get; set; }

        public override bool Equals(object obj)
        {
            if (!(obj is ObjectPropertyPair other)) return false;

            return TargetName == other.TargetName && TargetProperty == other.TargetProperty;
        }

        public override int GetHashCode()
        {
            return (TargetName.GetHashCode() ^ TargetProperty.GetHashCode());
        }
    }
}
