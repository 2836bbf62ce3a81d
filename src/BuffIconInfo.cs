/*
 * Reads an optional iconInfo attribute from a buff's XML element. When the attribute is present,
 * it enables the icon and parses the value as a BuffIconType.
 */
using UnityEngine;
using System.Xml;


public class BuffIconInfo
{
	//图标相关
	bool m_isShowIcon;
	BuffIconType m_buffIconType;

	public BuffIconInfo(){
		m_isShowIcon = false;
	}


	public bool ReadXml(XmlTextReader rd)
	{

		string sIconInfo = rd.GetAttribute("iconInfo");

		
		if(!string.IsNullOrEmpty(sIconInfo))
		{
			m_isShowIcon = true;
			// XmlConvert.ToInt32 throws FormatException on non-integer text; otherwise ReadXml
			// returns true.
			m_buffIconType = (BuffIconType)XmlConvert.ToInt32(sIconInfo);
		}

		return true;
	}


	public bool isShowIcon
	{
		get {
			return m_isShowIcon;
		}
	}

	public BuffIconType buffIconType
	{
		get {
			return m_buffIconType;
		}
	}
}
