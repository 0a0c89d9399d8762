/*
 * Address book demo variant with no methods, holding layout settings (row height 150, at most 50
 * contacts rendered) and fields for contacts, their pictures and a scroll view.
 */
using UnityEngine;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
    public class AddressBookDemo : NPDisabledFeatureDemo
    {
        #region Fields

        private float						m_eachColumnWidth;

        private float						m_eachRowHeight             = 150f;

        private int							m_maxContactsToRender       = 50;

        private AddressBookContact[]		m_contactsInfo;
        private Texture[]					m_contactPictures;
        private GUIScrollView               m_contactsScrollView;
        #endregion
    }
}
