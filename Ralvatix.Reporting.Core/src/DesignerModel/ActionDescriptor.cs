/*
 * Holds one report item action (a hyperlink, a drillthrough target or a bookmark link) as three
 * strings that are exposed read-only and set only by the constructor or by XML deserialization.
 * Each string is registered as an XML member whose delegates read and write this instance's
 * fields, so both construction and Clone register them.
 */
using System;
using System.ComponentModel;


using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	[ImmutableObject(true)]
	public sealed class ActionDescriptor : ModelItem
	{
		private string _hyperlink;
		private string _drillthrough;
		private string _bookmarkLink;

		public ActionDescriptor()
		{
			RegisterXmlSerializableMembers();
		}
		/// <summary>
		/// Only the field that matches type is set. Hyperlink and BookmarkLink turn an empty link
		/// into null, while Drillthrough keeps it as given, so ActionType.Drillthrough with ""
		/// stores "". Any other type value throws.
		/// </summary>
		public ActionDescriptor(ActionType type, string link) : this()
		{
			switch (type)
			{
				case ActionType.Hyperlink:
					_hyperlink = string.IsNullOrEmpty(link) ? null : link;
					break;
				case ActionType.Drillthrough:
					_drillthrough = link;
					break;
				case ActionType.BookmarkLink:
					_bookmarkLink = string.IsNullOrEmpty(link) ? null : link;
					break;
				default:
					throw new ArgumentOutOfRangeException("type");
			}
		}

		public string Hyperlink { get { return _hyperlink; } }
		public string Drillthrough { get { return _drillthrough; } }
		public string BookmarkLink { get { return _bookmarkLink; } }
		
		public override IServiceProvider ExternalServices
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// A bookmark link takes precedence over a hyperlink, and an action holding only a
		/// drillthrough target gives an empty string.
		/// </summary>
		public override string ToString()
		{
			if (_bookmarkLink != null)
				return Strings.Bookmark + ": " + _bookmarkLink;
			if (_hyperlink != null)
				return Strings.Hyperlink + ": " + _hyperlink;
			return string.Empty;
		}

		public override object Clone()
		{
			var clone = (ActionDescriptor)base.Clone();

			// The registered delegates close over the instance that created them, so the clone
			// registers its own set, bound to its own fields.
			clone.RegisterXmlSerializableMembers();
			return clone;
		}

		private void RegisterXmlSerializableMembers()
		{
			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>(
				"Hyperlink",
				delegate { return _hyperlink; },
				reader => _hyperlink = XmlDeserializationUtils.DeserializeStringMember(reader)
																										 ));
			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>(
				"BookmarkLink",
				delegate
				{
					return _bookmarkLink;
				},
				reader => _bookmarkLink = XmlDeserializationUtils.DeserializeStringMember(reader)
				));
			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>(
				"Drillthrough",
				delegate { return _drillthrough; },
				reader => _drillthrough = XmlDeserializationUtils.DeserializeStringMember(reader)
																										 ));
		}
	}
}
