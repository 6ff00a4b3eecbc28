using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace WK.Xml
{
	/// <summary>
	/// Turns the objects that an XmlObjectCacheAllControl keeps into their item elements and back.
	/// </summary>
	public interface IXmlCacheAssistant
	{
		object FromXml(string xml, object userData);
		/// <summary>The item element xml rewritten with the object's data.</summary>
		string ToXml(string xml, object objectData, object userData);
		bool EhInclusao(object id, object userData);
		void SetId(long newId, ref object userData);
	}

	/// <summary>
	/// Keeps objects as the item elements of XML files, one file a path: cache[path].Save(id, obj).
	/// </summary>
	public class XmlObjectCacheAllControl
	{
		private IXmlCacheAssistant assistant;
		private string rootName;
		private string itemName;
		private string idAttribute;

		public XmlObjectCacheAllControl(IXmlCacheAssistant assistant, string rootName, string itemName, string idAttribute)
		{
			this.assistant = assistant;
			this.rootName = rootName;
			this.itemName = itemName;
			this.idAttribute = idAttribute;
		}

		public XmlObjectCache this[string path]
		{
			get { return new XmlObjectCache(this, path); }
		}

		/// <summary>The objects of one file.</summary>
		public class XmlObjectCache
		{
			private XmlObjectCacheAllControl control;
			private string path;

			internal XmlObjectCache(XmlObjectCacheAllControl control, string path)
			{
				this.control = control;
				this.path = path;
			}

			/// <summary>Adds the object under the next free id when it is new, else rewrites its item.</summary>
			public void Save(object id, object obj)
			{
				XmlDocument doc = Load();
				XmlElement item;
				if (control.assistant.EhInclusao(id, obj))
				{
					long novoId = 1;
					foreach (XmlElement existente in Items(doc))
						novoId = Math.Max(novoId, long.Parse(existente.GetAttribute(control.idAttribute)) + 1);
					control.assistant.SetId(novoId, ref obj);
					item = NovoItem(doc, novoId.ToString(CultureInfo.InvariantCulture));
				}
				else
					item = Find(doc, id) ?? NovoItem(doc, Convert.ToString(id, CultureInfo.InvariantCulture));

				XmlDocument novo = new XmlDocument();
				novo.LoadXml(control.assistant.ToXml(item.OuterXml, obj, obj));
				doc.DocumentElement.ReplaceChild(doc.ImportNode(novo.DocumentElement, true), item);
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
				doc.Save(path);
			}

			/// <summary>The object with the id, or null.</summary>
			public object Read(object id)
			{
				XmlElement item = Find(Load(), id);
				return item == null ? null : control.assistant.FromXml(item.OuterXml, null);
			}

			/// <summary>Every object of the file, in an array of the type.</summary>
			public Array GetAll(Type type)
			{
				List<XmlElement> items = Items(Load());
				Array objetos = Array.CreateInstance(type, items.Count);
				for (int i = 0; i < items.Count; i++)
					objetos.SetValue(control.assistant.FromXml(items[i].OuterXml, null), i);
				return objetos;
			}

			private XmlDocument Load()
			{
				XmlDocument doc = new XmlDocument();
				if (File.Exists(path))
					doc.Load(path);
				else
					doc.AppendChild(doc.CreateElement(control.rootName));
				return doc;
			}

			private List<XmlElement> Items(XmlDocument doc)
			{
				List<XmlElement> items = new List<XmlElement>();
				foreach (XmlNode node in doc.DocumentElement.ChildNodes)
				{
					if (node is XmlElement && node.Name == control.itemName)
						items.Add((XmlElement)node);
				}
				return items;
			}

			private XmlElement Find(XmlDocument doc, object id)
			{
				string valor = Convert.ToString(id, CultureInfo.InvariantCulture);
				return Items(doc).Find(delegate(XmlElement item) { return item.GetAttribute(control.idAttribute) == valor; });
			}

			private XmlElement NovoItem(XmlDocument doc, string id)
			{
				XmlElement item = doc.CreateElement(control.itemName);
				item.SetAttribute(control.idAttribute, id);
				return (XmlElement)doc.DocumentElement.AppendChild(item);
			}
		}
	}

	/// <summary>Reads attributes that may be missing.</summary>
	public static class XmlDeserializer
	{
		public static string GetSafeAttribute(XmlNode node, string name)
		{
			return GetSafeAttribute(node, name, "");
		}

		public static string GetSafeAttribute(XmlNode node, string name, string defaultValue)
		{
			XmlAttribute attribute = node.Attributes[name];
			return attribute == null ? defaultValue : attribute.Value;
		}

		public static ushort GetSafeUshortAttribute(XmlNode node, string name)
		{
			return ushort.Parse(GetSafeAttribute(node, name, "0"), CultureInfo.InvariantCulture);
		}

		public static decimal GetSafeDecimalAttribute(XmlNode node, string name)
		{
			return decimal.Parse(GetSafeAttribute(node, name, "0"));
		}

		public static T GetSafeEnumAttribute<T>(XmlNode node, string name, T defaultValue)
		{
			XmlAttribute attribute = node.Attributes[name];
			return attribute == null ? defaultValue : (T)Enum.Parse(typeof(T), attribute.Value);
		}
	}

	/// <summary>Writes attributes and child elements.</summary>
	public static class XmlSerializer
	{
		public static void UpdateAttribute(XmlNode node, string name, string value)
		{
			((XmlElement)node).SetAttribute(name, value);
		}

		/// <summary>Written as its text, the way ToString writes it, so XmlDeserializer reads it back.</summary>
		public static void UpdateAttribute(XmlNode node, string name, object value)
		{
			UpdateAttribute(node, name, Convert.ToString(value));
		}

		public static void RemoveAttribute(XmlNode node, string name)
		{
			((XmlElement)node).RemoveAttribute(name);
		}

		/// <summary>The child element with the name, created when missing.</summary>
		public static XmlNode UpdateChildElement(XmlNode node, string name)
		{
			return node[name] ?? CreateChildElement(node, name);
		}

		public static XmlNode CreateChildElement(XmlNode node, string name)
		{
			return node.AppendChild(node.OwnerDocument.CreateElement(name));
		}

		public static void RemoveElement(XmlNode node, string name)
		{
			if (node[name] != null)
				node.RemoveChild(node[name]);
		}
	}
}
