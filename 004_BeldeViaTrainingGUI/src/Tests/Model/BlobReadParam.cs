/*
 * Bindable, Json-serialized settings made of two item types and two parameter types. The items are
 * a named point with X/Y, and a named rectangle with X/Y plus width and height. The parameter
 * types hold lists of those items beside flag and text options. Every property setter stores the
 * value and then raises PropertyChanged under the property's own name, even when the value is
 * unchanged, so bound views refresh on each assignment. Each parameter type's Clone builds a fresh
 * object graph, copying every item into a new instance, so editing a clone's list or items never
 * touches the source. The item types have no Clone of their own; the parameter Clone methods copy
 * their values inline.
 */
using BeldeVia.Training.GUI.Tests.Interface;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace BeldeVia.Training.GUI.Tests.Model
{
    /// <summary>
    /// One named point, serialized by Json.NET under its property names. BlueReadParam.Clone copies
    /// it field by field, so a property added here must also be added there or clones will drop it.
    /// </summary>
    public class BlueReadModel : GalaSoft.MvvmLight.ObservableObject, IBlueReadModel
    {
        private double _posX;
        private double _posY;
        private string _name;

        [JsonProperty]
        public double PosX
        {
            set { _posX = value; RaisePropertyChanged("PosX"); }
            get { return _posX; }
        }

        [JsonProperty]
        public double PosY
        {
            set { _posY = value; RaisePropertyChanged("PosY"); }
            get { return _posY; }
        }

        [JsonProperty]
        public string Name
        {
            set { _name = value; RaisePropertyChanged("Name"); }
            get { return _name; }
        }
    }

    /// <summary>
    /// Named rectangle given by position and size. It is copied inline in both loops of
    /// BlueLocateParam.Clone, which must be kept in step with any property added here.
    /// </summary>
    public class BlueLocateModel : GalaSoft.MvvmLight.ObservableObject, IBlueLocateModel
    {
        private double _posX;
        private double _posY;
        private double _width;
        private double _height;
        private string _name;

        [JsonProperty]
        public double PosX
        {
            set { _posX = value; RaisePropertyChanged("PosX"); }
            get { return _posX; }
        }

        [JsonProperty]
        public double PosY
        {
            set { _posY = value; RaisePropertyChanged("PosY"); }
            get { return _posY; }
        }

        [JsonProperty]
        public double Width
        {
            set { _width = value; RaisePropertyChanged("Width"); }
            get { return _width; }
        }

        [JsonProperty]
        public double Height
        {
            set { _height = value; RaisePropertyChanged("Height"); }
            get { return _height; }
        }

        [JsonProperty]
        public string Name
        {
            set { _name = value; RaisePropertyChanged("Name"); }
            get { return _name; }
        }
    }
    public class BlueReadParam : GalaSoft.MvvmLight.ObservableObject, IBlueReadParam
    {
        private bool _isNode = false;
        private bool _isRegex = false;
        private bool _isString = false;
        private string _regex;
        private int _stringLength = 0;
        /// <summary>
        /// Stays null until assigned, since the constructor creates no list, so code reading Nodes
        /// on a fresh instance must allow for null.
        /// </summary>
        ObservableCollection<BlueReadModel> _nodes = null;

        [JsonProperty]
        public bool IsNode
        {
            set { _isNode = value; RaisePropertyChanged("IsNode"); }
            get { return _isNode; }
        }

        [JsonProperty]
        public bool IsRegex
        {
            set { _isRegex = value; RaisePropertyChanged("IsRegex"); }
            get { return _isRegex; }
        }

        [JsonProperty]
        public bool IsString
        {
            set { _isString = value; RaisePropertyChanged("IsString"); }
            get { return _isString; }
        }

        [JsonProperty]
        public string Regex
        {
            set { _regex = value; RaisePropertyChanged("Regex"); }
            get { return _regex; }
        }

        [JsonProperty]
        public int StringLength
        {
            set { _stringLength = value; RaisePropertyChanged("StringLength"); }
            get { return _stringLength; }
        }

        [JsonProperty]
        public ObservableCollection<BlueReadModel> Nodes
        {
            set { _nodes = value; RaisePropertyChanged("Nodes"); }
            get { return _nodes; }
        }

        public BlueReadParam() : base()
        {

        }

        /// <summary>
        /// Deep copy: each node becomes a new BlueReadModel with the same Name, PosX and PosY, so
        /// the copy and the source share no list or item. A null Nodes yields an empty list rather
        /// than null; for example, a source with Nodes == null clones to Nodes.Count == 0. Regex is
        /// a string, and strings are immutable, so copying its reference is enough.
        /// </summary>
        public BlueReadParam Clone()
        {
            ObservableCollection<BlueReadModel> nodes = new ObservableCollection<BlueReadModel>();
            if (this.Nodes != null)
            {
                foreach (var item in this.Nodes)
                {
                    nodes.Add(new BlueReadModel()
                    {
                        Name = item.Name,
                        PosX = item.PosX,
                        PosY = item.PosY
                    });
                }
            }

            return new BlueReadParam()
            {
                IsNode = this.IsNode,
                IsRegex = this.IsRegex,
                IsString = this.IsString,
                Nodes = nodes,
                Regex = this.Regex,
                StringLength = this.StringLength
            };
        }
    }

    public class BlueLocateParam : GalaSoft.MvvmLight.ObservableObject, IBlueLocateParam
    {
        private bool _isNode = false;
        private bool _isLayout = false;
        private string _layoutName;
        ObservableCollection<BlueLocateModel> _nodes = null;
        ObservableCollection<BlueLocateModel> _layouts = null;

        [JsonProperty]
        public bool IsNode
        {
            set { _isNode = value; RaisePropertyChanged("IsNode"); }
            get { return _isNode; }
        }

        [JsonProperty]
        public bool IsLayout
        {
            set { _isLayout = value; RaisePropertyChanged("IsLayout"); }
            get { return _isLayout; }
        }

        [JsonProperty]
        public string LayoutName
        {
            set { _layoutName = value; RaisePropertyChanged("LayoutName"); }
            get { return _layoutName; }
        }

        [JsonProperty]
        public ObservableCollection<BlueLocateModel> Nodes
        {
            set { _nodes = value; RaisePropertyChanged("Nodes"); }
            get { return _nodes; }
        }

        [JsonProperty]
        public ObservableCollection<BlueLocateModel> Layouts
        {
            set { _layouts = value; RaisePropertyChanged("Layouts"); }
            get { return _layouts; }
        }

        /// <summary>
        /// Unlike BlueReadParam, both lists start empty here, so a new instance has non-null Nodes
        /// and Layouts until something assigns null to them.
        /// </summary>
        public BlueLocateParam() : base()
        {
            Nodes = new ObservableCollection<BlueLocateModel>();
            Layouts = new ObservableCollection<BlueLocateModel>();
        }

        /// <summary>
        /// Copies Nodes and Layouts by building a new BlueLocateModel per item that carries all
        /// five values; a null list becomes an empty one. The object initializer runs after the
        /// constructor, so the empty lists the constructor created are replaced by these copies,
        /// raising PropertyChanged for each.
        /// </summary>
        public BlueLocateParam Clone()
        {
            ObservableCollection<BlueLocateModel> nodes = new ObservableCollection<BlueLocateModel>();
            ObservableCollection<BlueLocateModel> layouts = new ObservableCollection<BlueLocateModel>();

            if (this.Nodes != null)
            {
                foreach (var item in this.Nodes)
                {
                    nodes.Add(new BlueLocateModel
                    {
                        Height = item.Height,
                        Name = item.Name,
                        PosX = item.PosX,
                        PosY = item.PosY,
                        Width = item.Width
                    });
                }
            }

            if (this.Layouts != null)
            {
                foreach (var item in this.Layouts)
                {
                    layouts.Add(new BlueLocateModel
                    {
                        Height = item.Height,
                        Name = item.Name,
                        PosX = item.PosX,
                        PosY = item.PosY,
                        Width = item.Width
                    });
                }
            }

            return new BlueLocateParam()
            {
                IsNode = this.IsNode,
                IsLayout = this.IsLayout,
                LayoutName = this.LayoutName,
                Nodes = nodes,
                Layouts = layouts
            };
        }
    }

}
