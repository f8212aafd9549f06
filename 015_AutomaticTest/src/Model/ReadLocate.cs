/*
 * Describes named position entries and the parameter sets that hold lists of them, all as bindable
 * objects that Json.NET serialises. BlueReadModel stores a name with a position, and
 * BlueLocateModel adds a width and height. BlueReadParam keeps one collection of the first type,
 * while BlueLocateParam keeps two collections of the second, alongside flags and text options.
 * Each parameter class has a Clone that rebuilds every list entry as a new object, so the copy and
 * the source can be edited separately.
 */
using AutomaticTest.Interface;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace AutomaticTest.Model
{
    /// <summary>
    /// A named position whose setters raise PropertyChanged without range checks, so negative or
    /// fractional coordinates are stored as given.
    /// </summary>
    public class BlueReadModel : GalaSoft.MvvmLight.ObservableObject, IBlueReadModel
    {
        private double _posX;
        private double _posY;
        private string _name;

        [JsonProperty]
        public double PosX
        {
            get => _posX;
            set
            {
                _posX = value;
                RaisePropertyChanged(nameof(PosX));
            }
        }

        [JsonProperty]
        public double PosY
        {
            get => _posY;
            set
            {
                _posY = value;
                RaisePropertyChanged(nameof(PosY));
            }
        }

        [JsonProperty]
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }
    }

    /// <summary>
    /// Same shape as BlueReadModel plus Width and Height; nothing here requires the size to be
    /// positive.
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
            get => _posX;
            set
            {
                _posX = value;
                RaisePropertyChanged(nameof(PosX));
            }
        }

        [JsonProperty]
        public double PosY
        {
            get => _posY;
            set
            {
                _posY = value;
                RaisePropertyChanged(nameof(PosY));
            }
        }

        [JsonProperty]
        public double Width
        {
            get => _width;
            set
            {
                _width = value;
                RaisePropertyChanged(nameof(Width));
            }
        }

        [JsonProperty]
        public double Height
        {
            get => _height;
            set
            {
                _height = value;
                RaisePropertyChanged(nameof(Height));
            }
        }

        [JsonProperty]
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }
    }

    /// <summary>
    /// Has no constructor, so Nodes is null on a fresh instance until it is assigned or read from
    /// JSON. Code that enumerates Nodes directly must allow for that.
    /// </summary>
    public class BlueReadParam : GalaSoft.MvvmLight.ObservableObject, IBlueReadParam
    {
        /// <summary>
        /// IsNode, IsRegex and IsString are separate flags; this class does nothing to keep exactly
        /// one of them set.
        /// </summary>
        private bool _isNode;
        private bool _isRegex;
        private bool _isString;
        /// <summary>
        /// The pattern is held as plain text; it is not compiled or checked when assigned.
        /// </summary>
        private string _regex;
        private int _stringLength;
        private ObservableCollection<BlueReadModel> _nodes;

        [JsonProperty]
        public bool IsNode
        {
            get => _isNode;
            set
            {
                _isNode = value;
                RaisePropertyChanged(nameof(IsNode));
            }
        }

        [JsonProperty]
        public bool IsRegex
        {
            get => _isRegex;
            set
            {
                _isRegex = value;
                RaisePropertyChanged(nameof(IsRegex));
            }
        }

        [JsonProperty]
        public bool IsString
        {
            get => _isString;
            set
            {
                _isString = value;
                RaisePropertyChanged(nameof(IsString));
            }
        }

        [JsonProperty]
        public string Regex
        {
            get => _regex;
            set
            {
                _regex = value;
                RaisePropertyChanged(nameof(Regex));
            }
        }

        [JsonProperty]
        public int StringLength
        {
            get => _stringLength;
            set
            {
                _stringLength = value;
                RaisePropertyChanged(nameof(StringLength));
            }
        }

        /// <summary>
        /// Replacing the whole collection raises Nodes. Adding or removing entries raises the
        /// collection's own CollectionChanged instead, and editing an entry raises that entry's
        /// PropertyChanged.
        /// </summary>
        [JsonProperty]
        public ObservableCollection<BlueReadModel> Nodes
        {
            get => _nodes;
            set
            {
                _nodes = value;
                RaisePropertyChanged(nameof(Nodes));
            }
        }

        /// <summary>
        /// Builds a deep copy in which each node becomes a new BlueReadModel with the same name and
        /// position. A null Nodes yields an empty collection, so cloning an instance whose Nodes is
        /// null gives a clone with Nodes.Count == 0, never a null list.
        /// </summary>
        public BlueReadParam Clone()
        {
            ObservableCollection<BlueReadModel> newNodes = new ObservableCollection<BlueReadModel>();
            if (Nodes != null)
                foreach (var node in Nodes)
                {
                    newNodes.Add(new BlueReadModel
                    {
                        Name = node.Name,
                        PosX = node.PosX,
                        PosY = node.PosY,
                    });
                }

            // Flags, pattern and length are values or immutable strings and are copied directly.
            return new BlueReadParam
            {
                IsNode = this.IsNode,
                IsRegex = this.IsRegex,
                IsString = this.IsString,
                Nodes = newNodes,
                Regex = this.Regex,
                StringLength = this.StringLength,
            };
        }
    }

    /// <summary>
    /// Unlike BlueReadParam, this class's constructor starts both lists empty, so a new instance
    /// can be enumerated at once.
    /// </summary>
    public class BlueLocateParam : GalaSoft.MvvmLight.ObservableObject, IBlueLocateParam
    {
        private bool _isNode;
        private bool _isLayout;
        private string _layoutName;
        private ObservableCollection<BlueLocateModel> _nodes;
        private ObservableCollection<BlueLocateModel> _layouts;

        [JsonProperty]
        public bool IsNode
        {
            get => _isNode;
            set
            {
                _isNode = value;
                RaisePropertyChanged(nameof(IsNode));
            }
        }

        [JsonProperty]
        public bool IsLayout
        {
            get => _isLayout;
            set
            {
                _isLayout = value;
                RaisePropertyChanged(nameof(IsLayout));
            }
        }

        [JsonProperty]
        public string LayoutName
        {
            get => _layoutName;
            set
            {
                _layoutName = value;
                RaisePropertyChanged(nameof(LayoutName));
            }
        }

        [JsonProperty]
        public ObservableCollection<BlueLocateModel> Nodes
        {
            get => _nodes;
            set
            {
                _nodes = value;
                RaisePropertyChanged(nameof(Nodes));
            }
        }

        [JsonProperty]
        public ObservableCollection<BlueLocateModel> Layouts
        {
            get => _layouts;
            set
            {
                _layouts = value;
                RaisePropertyChanged(nameof(Layouts));
            }
        }

        public BlueLocateParam()
        {
            Nodes = new ObservableCollection<BlueLocateModel>();
            Layouts = new ObservableCollection<BlueLocateModel>();
        }

        /// <summary>
        /// Copies both lists entry by entry into new BlueLocateModel objects carrying all five
        /// fields. The null checks still matter because the setters accept null. In that case the
        /// copy gets an empty list, so after cloning both Nodes and Layouts are non-null.
        /// </summary>
        public BlueLocateParam Clone()
        {
            ObservableCollection<BlueLocateModel> newNodes = new ObservableCollection<BlueLocateModel>();
            ObservableCollection<BlueLocateModel> newLayouts = new ObservableCollection<BlueLocateModel>();
            if (Nodes != null)
                foreach (var node in Nodes)
                {
                    newNodes.Add(new BlueLocateModel
                    {
                        Height = node.Height,
                        Name = node.Name,
                        PosX = node.PosX,
                        PosY = node.PosY,
                        Width = node.Width
                    });
                }
            if (Layouts != null)
                foreach (var layout in Layouts)
                {
                    newLayouts.Add(new BlueLocateModel
                    {
                        Height = layout.Height,
                        Name = layout.Name,
                        PosX = layout.PosX,
                        PosY = layout.PosY,
                        Width = layout.Width
                    });
                }
            return new BlueLocateParam
            {
                IsNode = this.IsNode,
                IsLayout = this.IsLayout,
                LayoutName = this.LayoutName,
                Nodes = newNodes,
                Layouts = newLayouts,
            };
        }
    }
}
