// Classes of the public GPX 1.1 schema (http://www.topografix.com/GPX/1/1/gpx.xsd) for reading
// tracks, in the xsd.exe layout of linkType and extensionsType in GarminXml_Common.cs. Only the
// elements the device import reads are declared; XmlSerializer skips the others.
using System;
using System.Xml.Serialization;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI.Xml.Topografix.Gpx11
{
	/// <summary>
	/// Root element gpx of a GPX 1.1 document.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.topografix.com/GPX/1/1")]
	[System.Xml.Serialization.XmlRootAttribute("gpx", Namespace="http://www.topografix.com/GPX/1/1", IsNullable=false)]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public partial class gpxType
	{
		/// <summary>
		/// Each trk element becomes one entry, with no wrapper element. The root must be gpx in the
		/// GPX 1.1 namespace, or XmlSerializer rejects the document.
		/// </summary>
		private trkType[] trkField;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("trk")]
		public trkType[] trk
		{
			get
			{
				return this.trkField;
			}
			set
			{
				this.trkField = value;
			}
		}
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.topografix.com/GPX/1/1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public partial class trkType
	{
		/// <summary>
		/// A track can hold several trkseg elements, each read as a separate entry in order.
		/// </summary>
		private trksegType[] trksegField;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("trkseg")]
		public trksegType[] trkseg
		{
			get
			{
				return this.trksegField;
			}
			set
			{
				this.trksegField = value;
			}
		}
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.topografix.com/GPX/1/1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public partial class trksegType
	{
		/// <summary>
		/// Track points use wptType, the same type the schema uses for waypoints. A segment without
		/// trkpt children holds no points.
		/// </summary>
		private wptType[] trkptField;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("trkpt")]
		public wptType[] trkpt
		{
			get
			{
				return this.trkptField;
			}
			set
			{
				this.trkptField = value;
			}
		}
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.topografix.com/GPX/1/1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public partial class wptType
	{
		/// <summary>
		/// ele is a decimal, so it keeps the exact digits of the text. For example, 12.3 reads as
		/// exactly 12.3, not as the nearest double.
		/// </summary>
		private decimal eleField;
		/// <summary>
		/// XmlSerializer pairs this flag with ele by name. It is false when the ele element is
		/// absent, in which case ele stays 0.
		/// </summary>
		private bool eleSpecifiedField;
		/// <summary>
		/// Holds the point time as read from an xsd:dateTime. When the element is absent, it stays
		/// at the DateTime default.
		/// </summary>
		private System.DateTime timeField;
		/// <summary>
		/// This flag is true only when a time element was present. It separates a missing time from
		/// a real value.
		/// </summary>
		private bool timeSpecifiedField;
		private extensionsType extensionsField;
		/// <summary>
		/// lat and lon are required attributes with no Specified flag. A missing attribute leaves
		/// 0, and decimal keeps the text's digits exactly.
		/// </summary>
		private decimal latField;
		private decimal lonField;

		/// <remarks/>
		public decimal ele
		{
			get
			{
				return this.eleField;
			}
			set
			{
				this.eleField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool eleSpecified
		{
			get
			{
				return this.eleSpecifiedField;
			}
			set
			{
				this.eleSpecifiedField = value;
			}
		}

		/// <remarks/>
		public System.DateTime time
		{
			get
			{
				return this.timeField;
			}
			set
			{
				this.timeField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool timeSpecified
		{
			get
			{
				return this.timeSpecifiedField;
			}
			set
			{
				this.timeSpecifiedField = value;
			}
		}

		/// <remarks/>
		public extensionsType extensions
		{
			get
			{
				return this.extensionsField;
			}
			set
			{
				this.extensionsField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public decimal lat
		{
			get
			{
				return this.latField;
			}
			set
			{
				this.latField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public decimal lon
		{
			get
			{
				return this.lonField;
			}
			set
			{
				this.lonField = value;
			}
		}
	}
}
