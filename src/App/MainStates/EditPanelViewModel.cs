/*
 * Builds the edit panel's list of layout save slots for the user's current area. It first tops up
 * the stored slots so the area has at least the layout count, then saves them and wraps each one
 * in a per-slot view model. Each slot view model passes its load, edit and rename actions to the
 * panel, which raises its events or saves the renamed slot.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using President.ViewModels;
using President.Common;
using President.Models;

namespace President.App.MainStates{
    
    public class EditPanelViewModel : BasicViewModel
    {
        public event System.Action<EditSaveDataModel> OnLoadSaveData = _ => { };

        public event System.Action<EditSaveDataModel> OnEditSaveData = _ => { };

        /// <summary>
        /// Holds every slot of the current area built by the constructor; it may hold more than the
        /// layout count, which saveData trims.
        /// </summary>
        List<ViewModel> m_saveData;
        
        public IEnumerable<ViewModel> saveData
        { 
            get
            {
                // Yields at most layoutCount slots and stops early when fewer exist; the count is
                // read on each pass, so a changed layout count changes what is listed.
                for(int i = 0; i < Session.current.user.layout.layoutCount; i++)
                {
                    if(m_saveData.Count <= i) yield break;
                    yield return m_saveData[i];
                }
            }
        }

        public int saveDataNum
        {
            // Enumerates saveData again each time it is read.
            get { return saveData.Count(); }
        }

        public EditPanelViewModel()
        {
            var area = Session.current.user.areaId;
            var data = Main.Instance.playerPrefsModel.fieldSaveData ?? new List<EditSaveDataModel>();
            // Adds slots only until this area has layoutCount of them; existing slots are kept
            // even beyond that count.
            while (data.Count(d => d.areaId == area) < Session.current.user.layout.layoutCount)
            {
                // The id is the size of the whole list across all areas, so ids stay unique; e.g.
                // an empty list with layoutCount 3 gives ids 0, 1, 2 named N, N2, N3, where N is
                // the localized base name.
                int index = data.Count;
                var name = GameString.GetString(Message.Common_msg.EDIT_SAVEDATA_NAME);
                if (index >= 1)
                {
                    name += (index + 1);
                }
                var setData = new EditSaveDataModel()
                {
                    id = index,
                    areaId = area,
                    name = name,
                    buildings = new List<BuildingSaveDataModel>(),
                };
                data.Add(setData);
            }

            // Writes back even when nothing was added, so a missing list is stored as a real one.
            Main.Instance.playerPrefsModel.fieldSaveData = data;
            Main.Instance.playerPrefsModel.Save();

            m_saveData = data.Where(d => d.areaId == area).Select(s => new EditSaveDataViewModel(s, this)).OfType<ViewModel>().ToList();
        }

        public void OnLoad(EditSaveDataModel data)
        {
            OnLoadSaveData.SafeInvoke(data);
        }

         public void OnEdit(EditSaveDataModel data)
        {
            OnEditSaveData.SafeInvoke(data);
        }
        
        public void OnInput(EditSaveDataModel data, string input)
        {
            // The slot model is changed in place, so the saved list picks up the trimmed name.
            data.name = PanelAgreement.TrimNameString(input);
            Main.Instance.playerPrefsModel.Save();
        }
    }
    
    public class EditSaveDataViewModel : ViewModel
    {
        EditPanelViewModel m_panel;

        private EditSaveDataModel m_data;
        
        Texture2D m_image;

        public Texture2D image
        {
            get
            {
                if (m_image == null)
                {
                    // Used as is when no screenshot exists; when one does, LoadImage resizes it to
                    // the stored image.
                    var blankTexture = new Texture2D(Screen.width / 4, Screen.height / 4, TextureFormat.ARGB32, false, true);
                    var imageData = m_data.ReadScreenShow();
                    if (imageData != null && imageData.Length > 0)
                    {
                        blankTexture.LoadImage(imageData);
                    }
                    m_image = blankTexture;
                }
                return m_image;
            }
        }

        public string name
        {
            get { return m_data.name; }
        }

        public bool isNoData
        {
            get { return 0 == m_data.buildings.Count; }
        }

        public string nodataMessage
        {
            get { return GameString.GetString(Message.Common_msg.EDIT_NO_DATA); }
        }

        public EditSaveDataViewModel(EditSaveDataModel data,  EditPanelViewModel p)
            : base(p)
        {
            m_panel = p;
            m_data = data;
        }

        public void OnLoad()
        {
            m_panel.OnLoad(m_data);
        }

        public void OnEdit()
        {
            m_panel.OnEdit(m_data);
        }

        public void OnInputName(object arg)
        {
            m_panel.OnInput(m_data, (string)arg);
            // Marks this slot dirty so its shown name refreshes.
            SetDirty();
        }

        public override void Dispose()
        {
            // Destroys the lazily created texture, since Unity textures are not freed by garbage
            // collection; image builds a new one if read again.
            if (m_image != null)
            {
                UnityEngine.Object.Destroy(m_image);
                m_image = null;
            }
        }
    }
}
