/*
 * Wraps one view element of a marking and parses its poses, size, group, training flags, error and
 * invalid state on each access. Images come from a resource provider, either given directly or
 * taken from the parent marking. Masks are cached twice: in the view itself and in a static cache
 * keyed by mask uuid. That cache holds weak references, so a mask loaded by one view is reused by
 * others while it is still alive.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Xml;

namespace BeldeVia
{
    internal class View : IView
    {
        internal XmlElement element;
        protected Marking parent;
        private Func<Guid, IImage> resource;
        private IImage mask;
        /// <summary>
        /// The cache is static and shared by all views. It is created once, and each view fills
        /// entries from its own resource provider.
        /// </summary>
        private static Cache<string, WeakReference> maskCache;

        /// <summary>
        /// For views with no parent marking; Parent then returns null.
        /// </summary>
        internal View(XmlElement element, Func<Guid, IImage> resource)
        {
            this.element = element;
            this.resource = resource;

            InitMaskCache();
        }

        internal View(Marking parent, XmlElement element)
        {
            this.parent = parent;
            this.resource = parent.resourceImageProvider;
            this.element = element;

            InitMaskCache();
        }

        /// <summary>
        /// CompareExchange installs the cache only if the field is still null, so racing
        /// constructors end up sharing one instance; each key starts as an empty weak reference.
        /// </summary>
        protected void InitMaskCache()
        {
            if (maskCache == null)
                Interlocked.CompareExchange(ref maskCache, new Cache<string, WeakReference>(maskUuid =>
                {
                    return new WeakReference(null);
                }, true, null, 100), null); // should be enough to hold masks that are currently shown
        }

        public IMarking Parent => parent;

        public Matrix RefPose
        {
            get
            {
                // Six comma-separated invariant-culture numbers, passed to Matrix in order; e.g.
                // 1,0,0,1,10,20 gives those six arguments.
                var values = element.GetAttribute("ref_pose").Split(new char[] { ',' });
                return new Matrix(
                    double.Parse(values[0], CultureInfo.InvariantCulture),
                    double.Parse(values[1], CultureInfo.InvariantCulture),
                    double.Parse(values[2], CultureInfo.InvariantCulture),
                    double.Parse(values[3], CultureInfo.InvariantCulture),
                    double.Parse(values[4], CultureInfo.InvariantCulture),
                    double.Parse(values[5], CultureInfo.InvariantCulture));
            }
        }

        public Matrix Pose
        {
            get
            {
                var values = element.GetAttribute("pose").Split(new char[] { ',' });
                return new Matrix(
                    double.Parse(values[0], CultureInfo.InvariantCulture),
                    double.Parse(values[1], CultureInfo.InvariantCulture),
                    double.Parse(values[2], CultureInfo.InvariantCulture),
                    double.Parse(values[3], CultureInfo.InvariantCulture),
                    double.Parse(values[4], CultureInfo.InvariantCulture),
                    double.Parse(values[5], CultureInfo.InvariantCulture));
            }
        }

        public Size Size
        {
            get
            {
                // Width and height joined by x, e.g. 640x480 gives Size(640, 480).
                var values = element.GetAttribute("size").Split(new char[] { 'x' });
                return new Size(double.Parse(values[0], CultureInfo.InvariantCulture), double.Parse(values[1], CultureInfo.InvariantCulture));
            }
        }

        public string Group => element.GetAttribute("group");

        public bool Train
        {
            get
            {
                // The flag may sit under any child element's label; with no flag the view is not
                // marked for training.
                var trainNode = element.SelectSingleNode("*/label/training_flag") as XmlElement;
                return trainNode != null ? trainNode.GetAttribute("value") == "true" : false;
            }
        }

        public bool Manual
        {
            get
            {
                var trainNode = element.SelectSingleNode("*/label/training_flag") as XmlElement;
                // Same flag as Train, but reads its manual attribute; false when the flag is
                // missing.
                return trainNode != null ? trainNode.GetAttribute("manual") == "true" : false;
            }
        }

        public bool HasMask
        {
            get
            {
                return element.SelectSingleNode("resource[@name='mask']") != null;
            }
        }

        public IImage Mask
        {
            get
            {
                // Loaded once per view; with no provider, null is returned.
                if ((mask == null) && resource != null)
                {
                    var maskNode = element.SelectSingleNode("resource[@name='mask']") as XmlElement;
                    if (maskNode == null)
                        return null;

                    var maskUuid = maskNode.GetAttribute("uuid");
                    var uuid = new Guid(maskUuid);
                    // Caching is skipped only when the cache attribute is exactly no.
                    var bUseCache = !maskNode.HasAttribute("cache") || maskNode.GetAttribute("cache") != "no";
                    // The lock serializes lookups and loads across all views.
                    lock (maskCache)
                    {
                        if (bUseCache)
                        {
                            var w = maskCache.GetValue(maskUuid);
                            // A live entry is reused; a collected or new entry is refilled by
                            // loading through this view's provider.
                            if (w.IsAlive)
                                mask = w.Target as IImage;
                            else
                                w.Target = mask = resource(uuid);
                        }
                        else
                            mask = resource(uuid);
                    }
                }

                return mask;
            }
        }

        public Point ProjectToImage(Point point)
        {
            return Pose.Transform(point);
        }

        public string InvalidMessage
        {
            get
            {
                // Returns the text of the invalid child, or null when there is none.
                var invalidNode = element.SelectSingleNode("invalid") as XmlElement;
                if (invalidNode != null)
                    return invalidNode.InnerText;
                return null;
            }
        }

        public ViewError ProcessingError
        {
            get
            {
                // A missing node or empty code means no error; otherwise the integer code is cast
                // to ViewError, so codes without a named member still pass through.
                string s = (element.SelectSingleNode("process_error") as XmlElement)?.GetAttribute("code");
                if (s == null || s == "")
                    return ViewError.None;
                return (ViewError)int.Parse(s);
            }
        }

        /// <summary>
        /// True only for subclasses that implement ILabeledView.
        /// </summary>
        public bool IsLabeled => this is ILabeledView;
    }
}
