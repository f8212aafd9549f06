/*
 * Turns key frames, each a time plus setters, into a storyboard of discrete object animations with
 * one animation per target name and property. The storyboard repeats forever. Render builds the
 * child animations and queues the storyboard in a shared weak list. A class handler on the Loaded
 * event of every UserControl then starts each queued storyboard that appears among that control's
 * resources, and removes it from the queue. Render has to run before the owning control loads;
 * otherwise the storyboard waits for a later load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BeldeVia.Training.UI.Spinner.Animation
{
    /// <summary>
    /// A storyboard built from key frames: at each frame's KeyTime its setters are applied to the
    /// named elements. Render turns the frames into discrete key-frame animations, one per target
    /// and property; the animation starts, repeating forever, when the control holding it in its
    /// resources is loaded.
    /// </summary>
    public class FrameBasedAnimation : Storyboard
    {
        /// <summary>
        /// Storyboards that are rendered but not yet started. Weak references let a queued
        /// storyboard be collected if nothing else holds it, and dead entries are pruned on the
        /// next load.
        /// </summary>
        private static readonly List<WeakReference<FrameBasedAnimation>> pending = new List<WeakReference<FrameBasedAnimation>>();

        static FrameBasedAnimation()
        {
            // Registered once in the static constructor, this handler sees the Loaded event of
            // every UserControl, so OnLoaded returns at once when nothing is queued.
            EventManager.RegisterClassHandler(typeof(UserControl), FrameworkElement.LoadedEvent, new RoutedEventHandler(OnLoaded));
        }

        public FrameBasedAnimation()
        {
            RepeatBehavior = RepeatBehavior.Forever;
        }

        internal AnimationFrameCollection Frames { get; } = new AnimationFrameCollection();

        public void Render()
        {
            Children.Clear();
            // Keyed by target and property, so setters from several frames that touch the same
            // pair become key frames of one animation.
            var animations = new Dictionary<ObjectPropertyPair, ObjectAnimationUsingKeyFrames>();
            foreach (var frame in Frames)
            {
                foreach (var setter in frame)
                {
                    var key = new ObjectPropertyPair(setter.TargetName, setter.Property);
                    if (!animations.TryGetValue(key, out var animation))
                    {
                        animations[key] = animation = new ObjectAnimationUsingKeyFrames();
                        SetTargetName(animation, setter.TargetName);
                        SetTargetProperty(animation, new PropertyPath(setter.Property));
                        Children.Add(animation);
                    }
                    var type = setter.Property.PropertyType;
                    // A string goes through the converter of the property type, e.g. "Collapsed"
                    // for a Visibility property; any other mismatch uses ChangeType, e.g. int 2 to
                    // double 2.0.
                    var value = setter.Value == null || type.IsInstanceOfType(setter.Value) ? setter.Value
                        : setter.Value is string text ? System.ComponentModel.TypeDescriptor.GetConverter(type).ConvertFromString(text)
                        : Convert.ChangeType(setter.Value, type, System.Globalization.CultureInfo.InvariantCulture);
                    animation.KeyFrames.Add(new DiscreteObjectKeyFrame(value, frame.KeyTime));
                }
            }
            lock (pending) pending.Add(new WeakReference<FrameBasedAnimation>(this));
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            List<FrameBasedAnimation> owned;
            lock (pending)
            {
                if (pending.Count == 0)
                    return;
                var animations = pending.Select(r => r.TryGetTarget(out var a) ? a : null).Where(a => a != null).ToList();
                owned = animations.Where(a => element.Resources.Values.Cast<object>().Contains(a)).ToList();
                // Drops dead references and the storyboards this control owns, so each is started
                // once; storyboards held by other controls stay queued.
                pending.RemoveAll(r => !r.TryGetTarget(out var a) || owned.Contains(a));
            }
            // Started outside the lock, with the element as containing object so that target names
            // resolve in its name scope.
            foreach (var animation in owned)
                animation.Begin(element, true);
        }
    }
}
