/*
 * Lets a style assign behaviors to elements through the attached Behaviors property. Whenever the
 * property receives a new enumerable, the element's interaction behavior collection is emptied and
 * refilled with a clone of each listed behavior. As a result, every styled element gets its own
 * instances instead of sharing the ones declared in the style.
 */
using System.Collections;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;

namespace BeldeVia.UI
{
    public static class BehaviorInStyleAttacher
    {
        public static readonly DependencyProperty BehaviorsProperty =
          DependencyProperty.RegisterAttached("Behaviors", typeof(IEnumerable), typeof(BehaviorInStyleAttacher), new UIPropertyMetadata(null, OnBehaviorsChanged));

        public static IEnumerable GetBehaviors(DependencyObject dependencyObject) => (IEnumerable)dependencyObject.GetValue(BehaviorsProperty);

        public static void SetBehaviors(DependencyObject dependencyObject, IEnumerable value) => dependencyObject.SetValue(BehaviorsProperty, value);

        private static void OnBehaviorsChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            // Null or any non-enumerable value leaves the element's current behaviors untouched.
            if (!(e.NewValue is IEnumerable)) return;
            IEnumerable behaviors = e.NewValue as IEnumerable;
            BehaviorCollection behaviorCollection = Interaction.GetBehaviors(depObj);
            behaviorCollection.Clear();
            foreach (Behavior behavior in behaviors)
            {
                Behavior newBehavior = (behavior.Clone() as Behavior) as Behavior;
                behaviorCollection.Add(newBehavior);
            }
        }
    }
}
