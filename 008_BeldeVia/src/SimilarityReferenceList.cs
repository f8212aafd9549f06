/*
 * Lists a tool's similarity references from an XML document that is fetched through the library
 * access and held in a single-value cache. Add and Remove send changes to the library and then
 * invalidate the cache, so the next read fetches the document again. Enumeration and Count both
 * read the reference elements of the cached document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace BeldeVia
{
    internal class SimilarityReferenceList : ISimilarityReferenceList, ICachedXmlDocument
    {
        internal SimilarityReferenceList(ITool tool, ILibraryAccess libraryAccess)
        {
            Tool = tool;
            LibraryAccess = libraryAccess;

            // The loader identifies the workspace, stream and tool, and the library's UseCaching
            // flag decides whether the cache keeps the result.
            Cache = new SingleValueCache<XmlDocument>(() =>
            {
                var xml = new XmlDocument();
                xml.LoadXml(LibraryAccess.GreenListSimilarityReferencesViews(Tool.Stream.Workspace.UniqueName, Tool.Stream.Name, Tool.Name));
                return xml;
            },
                libraryAccess.UseCaching);
        }

        protected ITool Tool { get; }
        protected ILibraryAccess LibraryAccess { get; }

        public void Add(string tag, ISample sample, List<int> frame_index = null, List<int> view_index = null)
        {
            // A null index list is sent as an empty string; for example, frames 2 and 5 are sent
            // as "2,5".
            var frames = (frame_index is null) ? "" : String.Join(",", frame_index);
            var views = (view_index is null) ? "" : String.Join(",", view_index);
            this.LibraryAccess.GreenSetSimilarityReferenceViews(
                this.Tool.Stream.Workspace.UniqueName,
                this.Tool.Stream.Name,
                this.Tool.Name,
                tag,
                sample.Name,
                frames,
                views);
            Cache.Invalidate();
        }

        public void Remove(List<int> reference_index = null)
        {
            // A null list is sent to the library as an empty string.
            var refs = (reference_index is null) ? "" : String.Join(",", reference_index);
            this.LibraryAccess.GreenRemoveSimilarityReferenceViews(
                this.Tool.Stream.Workspace.UniqueName,
                this.Tool.Stream.Name,
                this.Tool.Name,
                refs);
            Cache.Invalidate();
        }

        /// <summary>
        /// Lazy: each enumeration selects every reference element at any depth again and builds a
        /// new reference for each one.
        /// </summary>
        protected IEnumerable<ISimilarityReference> ReferencesEnumerable =>
        CachedXml.SelectNodes("//reference")
            .Cast<XmlElement>()
            .Select(node => SimilarityReference.Load(node));

        /// <summary>
        /// Counts the same elements without decoding any thumbnails.
        /// </summary>
        public int Count => CachedXml.SelectNodes("//reference").Count;

        public SingleValueCache<XmlDocument> Cache { get; }

        public XmlDocument CachedXml => Cache.GetValue();

        #region IEnumerable
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => ReferencesEnumerable.GetEnumerator();
        public IEnumerator<ISimilarityReference> GetEnumerator() => ReferencesEnumerable.GetEnumerator();
        #endregion
    }
}
