/*
 * Presents a group of selected nodes as one editable set of values for data binding. Each getter
 * yields the value only when every selected node agrees on it, and null when they differ or
 * nothing is selected. Each setter writes one value to every node while holding the disposable
 * from DeferChangedSignal. KnownFeatures feeds a cached Targets list of checkable entries, and
 * ticking an entry writes the ticked names back through Fielding to all nodes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BeldeVia.Training.UI.ViewModels;

// ReSharper disable once CheckNamespace
namespace BeldeVia.Training.UI.ViewModels
{
    /// <summary>
    ///     This view model handles the selection of nodes.
    /// </summary>
    public class NodeSelection : ModelItemSelection<INode>
    {
        /// <summary>
        ///     List of known features of the database
        /// </summary>
        private List<string> _KnownFeatures;

        /// <summary>
        ///     List of targets
        /// </summary>
        private ObservableCollection<Target> _Targets;

        /// <summary>
        /// The name is ignored: any parameter change re-raises the five listed aggregate properties
        /// so bound views read them again.
        /// </summary>
        public override void ParametersOnChanged(string name)
        {
            RaisePropertyChanged(nameof(Fielding));
            RaisePropertyChanged(nameof(Position));
            RaisePropertyChanged(nameof(Oriented));
            RaisePropertyChanged(nameof(Angle));
            RaisePropertyChanged(nameof(Size));
        }

        #region INode

        public List<string> Fielding
        {
            get
            {
                // Distinct compares lists by reference, so nodes agree here only when they hold
                // the same list instance, not merely equal contents.
                var distinctEntries = ModelItems.Select(n => n.Fielding).Distinct().ToList();
                if (distinctEntries.Count != 1)
                {
                    // Zero distinct entries (empty selection) or two or more (nodes differ) both
                    // report null, the "mixed" state.
                    return null;
                }

                return distinctEntries.First();
            }
            set
            {
                // A null DeferChangedSignal is allowed, since using a null resource disposes
                // nothing; otherwise its disposable is held until every node is written.
                using (DeferChangedSignal?.Invoke())
                {
                    foreach (var node in ModelItems)
                    {
                        // A non-null value is the same list instance on every node, so the getter
                        // then sees one distinct entry; for null, each pass creates its own empty
                        // list.
                        node.Fielding = value ?? new List<string>(0);
                    }
                }
            }
        }

        public Point? Position
        {
            get
            {
                // Example: positions A, A, B give two distinct entries, so the getter returns
                // null; A, A, A returns A.
                var distinctEntries = ModelItems.Select(n => n.Position).Distinct().ToList();
                if (distinctEntries.Count != 1)
                {
                    return null;
                }

                return distinctEntries.First();
            }
            set
            {
                using var changedSignal = DeferChangedSignal?.Invoke();

                foreach (var node in ModelItems)
                {
                    // value.Value throws on null, so callers must pass a concrete point.
                    node.Position = value.Value;
                }
            }
        }

        public bool? Oriented
        {
            get
            {
                var distinctEntries = ModelItems.Select(n => n.Oriented).Distinct().ToList();
                if (distinctEntries.Count != 1)
                {
                    return null;
                }

                return distinctEntries.First();
            }
            set
            {
                using var changedSignal = DeferChangedSignal?.Invoke();

                foreach (var node in ModelItems)
                {
                    // Null writes false to every node, because GetValueOrDefault maps null to
                    // false.
                    node.Oriented = value.GetValueOrDefault();
                }
            }
        }

        public double? Angle
        {
            get
            {
                var distinctEntries = ModelItems.Select(n => n.Angle).Distinct().ToList();
                if (distinctEntries.Count != 1)
                {
                    return null;
                }

                return distinctEntries.First();
            }
            set
            {
                using var changedSignal = DeferChangedSignal?.Invoke();

                foreach (var node in ModelItems)
                {
                    // Null is not accepted here; value.Value throws on null.
                    node.Angle = value.Value;
                }
            }
        }

        public double? Size
        {
            get
            {
                var distinctEntries = ModelItems.Select(n => n.Size).Distinct().ToList();
                if (distinctEntries.Count != 1)
                {
                    return null;
                }

                return distinctEntries.First();
            }
            set
            {
                using var changedSignal = DeferChangedSignal?.Invoke();

                foreach (var node in ModelItems)
                {
                    node.Size = value.Value;
                }
            }
        }

        /// <summary>
        /// Same rule as the other properties: nodes with thresholds 0.5, 0.5, 0.7 report null, and
        /// a non-null value is required when setting.
        /// </summary>
        public double? Threshold
        {
            get
            {
                var distinctEntries = ModelItems.Select(n => n.Threshold).Distinct().ToList();
                if (distinctEntries.Count != 1)
                {
                    return null;
                }

                return distinctEntries.First();
            }
            set
            {
                using var changedSignal = DeferChangedSignal?.Invoke();

                foreach (var node in ModelItems)
                {
                    node.Threshold = value.Value;
                }
            }
        }

        #endregion

        #region This

        /// <summary>
        ///     Overview list of all known features
        /// </summary>
        public List<string> KnownFeatures
        {
            get => _KnownFeatures;
            set
            {
                // Set reports whether the reference changed; only then is the cache dropped and
                // Targets signalled, so the next read rebuilds it.
                if (Set(ref _KnownFeatures, value))
                {
                    _Targets = null;
                    RaisePropertyChanged(nameof(Targets));
                }
            }
        }

        /// <summary>
        ///     List of targets.
        /// </summary>
        public ObservableCollection<Target> Targets
        {
            get
            {
                // The list is built on first read after KnownFeatures is set. A new KnownFeatures
                // list clears the cached _Targets; a selection change does not rebuild it.
                if (_Targets == null && KnownFeatures != null)
                {
                    // Each target starts ticked when the agreed Fielding contains its name; under
                    // a mixed or empty selection Fielding is null and none are ticked.
                    _Targets = new ObservableCollection<Target>(KnownFeatures.Select(f => new Target(f, Fielding?.Contains(f) ?? false, OnTargetDataChanged)));
                }

                return _Targets;
            }
        }

        /// <summary>
        ///     Handler when any target data has changed
        /// </summary>
        /// <param name="propertyName">Name of changed property</param>
        private void OnTargetDataChanged(string propertyName)
        {
            // The list is rebuilt from scratch from every ticked target, not by patching in only
            // the changed one.
            var fielding = new List<string>();

            // Order follows KnownFeatures: with features a, b, c and a and c ticked, Fielding
            // becomes [a, c].
            foreach (var target in Targets.Where(t => t.IsSelected))
            {
                fielding.Add(target.Name);
            }

            // This goes through the Fielding setter, so every selected node receives the same new
            // list instance.
            Fielding = fielding;
        }

        #endregion
    }
}
