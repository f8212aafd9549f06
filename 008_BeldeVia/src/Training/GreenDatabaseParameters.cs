/*
 * Exposes the "exclusive" and "labeled_tags" entries of the tool's database parameters as typed
 * properties. Setting Exclusive stores the flag, refreshes database labels, raises a change notice
 * and signals the database.
 */
using System;
using System.Collections.Generic;
using BeldeVia.Data;

namespace BeldeVia.Training
{
    internal class GreenDatabaseParameters : DatabaseParameters, IGreenDatabaseParameters
    {
        public GreenDatabaseParameters(Tool tool) : base (tool)
        {
        }

        public bool Exclusive
        {
            get => this["exclusive"].ToLower() == "true";
            set
            {
                // bool.ToString gives "True" or "False", so lowercasing yields the "true" text the
                // getter compares against.
                this["exclusive"] = value.ToString().ToLower();
                tool.Database.UpdateLabels(true, true);
                RaisePropertyChanged(nameof(Exclusive));
                tool.Database.SignalChanged(null);
            }
        }

        public IReadOnlyCollection<string> LabeledClass => this["labeled_tags"].ToReadOnlyCollectionString();
    }
}
