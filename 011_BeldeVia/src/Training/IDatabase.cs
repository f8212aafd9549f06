/*
 * Image database of a training stream. It adds images from an image object or a data stream, each
 * call returning a string, and manages sets, removal and renaming by filter. It lists keys with
 * optional sorting, builds an XML summary, and reads markings and images by frame key, with
 * optional format and width. Change notices arrive through Changed, ChangedAsync and
 * ImagesRemoved, and DeferChangedSignal returns an IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace BeldeVia.Training
{
    public interface IDatabase
    {
        IStream Stream { get; }

        string AddImage(IImage image, string name);
        string AddImage(System.IO.Stream stream, string name);
        void AddSamplesToSet(string filter, string set);
        void RemoveSamplesFromSet(string filter, string set);
        void ChangeSetColor(string setName, string color);

        void RemoveImages(string filter = "");

        void RenameImages(string filter, string prefix, RenameMode mode);

        bool IsScanning { get; }

        ICollection<SortedViewKey> List(string filter = "", string sortCriteria = "", bool ascending = true);

        XmlDocument Summary(string options = "");

        IMarking GetMarking(FrameKey key);

        IMarking GetMarking(FrameKey key, string axisFilter);

        IImage GetImage(FrameKey key, string format = "", uint width = 0);

        IDisposable DeferChangedSignal();

        event DatabaseChangedHandler Changed;

        event DatabaseChangedHandler ChangedAsync;

        event ImagesRemovedEventHandler ImagesRemoved;
    }
}
