/*
 * Declares the address book demo's row height, a 50-contact render cap, contact data with pictures
 * and a scroll view, on the disabled-feature demo base.
 */
using System;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;
using VoxelBusters.Utility;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace VoxelBusters.NativePlugins.Demo
{
	public class AddressBookDemo : NPDisabledFeatureDemo
	{
		#region Properties

		private		float					m_eachColumnWidth;
		private		float					m_eachRowHeight						= 150f;
		private		int						m_maxContactsToRender				= 50;

		private		AddressBookContact[]	m_contactsInfo;
		private		Texture[]				m_contactPictures;

		private		GUIScrollView			m_contactsScrollView;
		#endregion
	}
}
