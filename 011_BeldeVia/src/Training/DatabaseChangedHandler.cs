/*
 * Delegate receiving the collection of view keys affected by a database change.
 */
using System.Collections.Generic;

namespace BeldeVia.Training
{
    public delegate void DatabaseChangedHandler(ICollection<ViewKey> viewKeys);
}
