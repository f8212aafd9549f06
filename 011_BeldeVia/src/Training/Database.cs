/*
 * Training image database for a stream, together with the handler type for its change
 * notifications. Images come in from an IImage or a System.IO.Stream, and each AddImage returns a
 * string. Many bulk operations pick samples by a filter string, listing yields SortedViewKey
 * values, and markings and images are read by FrameKey. Changes reach Changed and ChangedAsync as
 * the collection of affected ViewKey values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using RalteFen.NET.Interfaces;

namespace BeldeVia.Training
{
    public delegate void DatabaseChangedHandler(ICollection<ViewKey> viewKeys);

    public interface IDatabase
    {
        IStream Stream { get; }
        IEnumerable<IProductSetInfo> ProductSets { get; }

        string AddImage(IImage image, string name);

        string AddImage(Stream stream, string name);


        void AddSamplesToSet(string filter, string set);

        void RemoveSamplesFromSet(string filter, string set);

        void ChangeSetColor(string setName, string color);

        void RemoveImages(string filter = "");

        void RenameImages(string filter, string prefix, RenameMode mode);

        bool IsScanning { get; }

        ICollection<SortedViewKey> List(string filter = "", string sortCriteria = "", bool ascending = true);

        Size GetMaxImageSize();

        XmlDocument Summary(string options = "");

        IMarking GetMarking(FrameKey key);

        IMarking GetMarking(FrameKey key, string axisFilter);

        IImage GetImage(FrameKey key, string format = "", uint width = 0);

        /// <summary>
        /// Returning IDisposable lets a caller bound the deferral with a using block.
        /// </summary>
        IDisposable DeferChangedSignal();

        event DatabaseChangedHandler Changed;

        event DatabaseChangedHandler ChangedAsync;

        event ImagesRemovedEventHandler ImagesRemoved;



        void AddSamplesToProductSet(string filter, string set);

        void RemoveSamplesFromProductSet(string filter);

        void ChangeProductSetColor(string setName, string color);

        void RenameProductSet(string oldSet, string newSet);
    }
}
