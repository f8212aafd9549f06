/*
 * Exposes one node of a node model, identified by its Index. Reads take the Index-th /nodes/node
 * element of the node list's cached XML, while writes go to the tool's parameters under
 * models/{model}/nodes/{index}/, and each setter calls nodeList.Invalidate first. Fielding is
 * stored as one comma-separated string in which commas and backslashes inside an id are escaped
 * with a backslash. Names and IDs are older single-string forms of the same data.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Globalization;
using BeldeVia.Training;

namespace BeldeVia
{
	internal class Node : ModelItem, INode, System.ComponentModel.INotifyPropertyChanged
	{
		NodeModelNodeList nodeList;
		string Path
		{
			// Index selects the node both here and in Element, e.g. model m, index 2 gives
			// models/m/nodes/2/.
			get { return string.Format("models/{0}/nodes/{1}/", nodeList.model.Name, Index); }
		}

		XmlElement Element
		{
			// The XmlNodeList indexer returns null for an index past the last node, so every
			// getter here then fails when it dereferences the element.
			get { return nodeList.CachedXml.SelectNodes("/nodes/node")[Index] as XmlElement; }
		}

		internal Node(NodeModelNodeList nodeList, int index)
		{
			this.nodeList = nodeList;
			this.Index = index;
		}

		[Obsolete("Use Fielding to reference the fielding of a Node")]
		public string IDs
        {
			get { return Element.GetAttribute("names"); }
			set
            {
				((IParameters)nodeList.model.Tool.Parameters)[Path + "names"] = value;
				RaisePropertyChanged("Fielding");
			}
        }

		List<string> _Fielding;

		/// <summary>
		/// A list of the features used to create the fielding around this node.
		/// </summary>
		public List<string> Fielding
		{
			get
			{
				_Fielding = new List<string>();

				string fieldingStr = Element.GetAttribute("fielding");

				int start = 0;
				string id = "";
				// A comma ends an id, and a backslash skips the next character, so escaped commas
				// stay inside the id, e.g. a\,b,c gives "a,b" and "c".
				for (int i = 0; i < fieldingStr.Length; i++)
				{
					switch (fieldingStr[i])
					{
						case ',':
							id = fieldingStr.Substring(start, i - start);
							// Empty ids, such as those from ",," or a leading comma, are dropped.
							if (id.Length > 0)
								_Fielding.Add(Regex.Replace(id, @"\\([\\,])", match => match.Groups[1].Value));
							start = i + 1;
							break;
						case '\\':
							++i;
							break;
						default:
							break;
					}
				}
				// The text after the last unescaped comma is the final id.
				id = fieldingStr.Substring(start);
				if (id.Length > 0)
					_Fielding.Add(Regex.Replace(id, @"\\([\\,])", match => match.Groups[1].Value));
				return _Fielding;
			}
			set
			{
				nodeList.Invalidate();
				string fieldingStr = "";
				foreach (var v in value)
				{
					// Escapes each backslash and comma and appends a separator, e.g. ["a,b","c"]
					// becomes a\,b,c, and then a,b\,c\, before the trim below.
					fieldingStr += Regex.Replace(v, @"([\\,])", match => "\\" + match.Value) + ",";
				}
				// Drops the trailing separator; an empty list stores an empty string.
				if (fieldingStr.Length > 0)
					fieldingStr = fieldingStr.Remove(fieldingStr.Length - 1);
				((IParameters)nodeList.model.Tool.Parameters)[Path + "fielding"] = fieldingStr;
				RaisePropertyChanged("Fielding");
			}
		}

		[Obsolete("Use Fielding to reference the fielding of a Node")]
		public string Names
        {
			get {
				var list = Fielding;
				string names = "";
				foreach (var id in list)
				{
					// Ids are joined with no delimiter, which only keeps them apart when each is
					// one character, so a longer id throws.
					if (id.Length != 1)
						throw new RuntimeException("Cannot return undelimited list of feature names if any of them are longer than 1 character.");
					names += id;
				}
				return names;
			}
			set
			{
				var list = new List<string>();
				foreach (char c in value)
				{
					// Each character becomes its own id, e.g. "ab" becomes ["a","b"].
					list.Add(c + "");
				}
				Fielding = list;
			}
        }

		public Point Position
		{
			get
			{
				// Position is stored as "x,y" in the invariant culture, e.g. "1.5,2" gives (1.5,
				// 2).
				string[] strParts = Element.GetAttribute("position").Split(new char[] { ',' });
				return new Point(double.Parse(strParts[0], CultureInfo.InvariantCulture), double.Parse(strParts[1], CultureInfo.InvariantCulture));
			}
			set
			{
				nodeList.Invalidate();
				((IParameters)nodeList.model.Tool.Parameters)[Path + "position"] = value.X.ToString(CultureInfo.InvariantCulture) + "," + value.Y.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Position");
			}
		}

		public bool Oriented
		{
			get
			{
				// Only the exact text "true" counts as oriented.
				if (Element.GetAttribute("oriented") == "true")
					return true;
				return false;
			}
			set
			{
				nodeList.Invalidate();
				((IParameters)nodeList.model.Tool.Parameters)[Path + "oriented"] = value ? "true" : "false";
				RaisePropertyChanged("Oriented");
			}
		}

		public double Angle
		{
			get { return double.Parse(Element.GetAttribute("angle"), CultureInfo.InvariantCulture); }
			set
			{
				nodeList.Invalidate();
				((IParameters)nodeList.model.Tool.Parameters)[Path + "angle"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Angle");
			}
		}

		public double Size
		{
			get { return double.Parse(Element.GetAttribute("size"), CultureInfo.InvariantCulture); }
			set
			{
				nodeList.Invalidate();
				((IParameters)nodeList.model.Tool.Parameters)[Path + "size"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Size");
			}
		}

		public double Threshold
		{
			get { return double.Parse(Element.GetAttribute("threshold"), CultureInfo.InvariantCulture); }
			set
			{
				nodeList.Invalidate();
				((IParameters)nodeList.model.Tool.Parameters)[Path + "threshold"] = value.ToString(CultureInfo.InvariantCulture);
				RaisePropertyChanged("Threshold");
			}
		}

		#region propertychanged

		void RaisePropertyChanged(string prop)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		#endregion
	}
}
