/*
 * Background tile map for the grid that also answers ground-type queries. Awake creates a color
 * channel matching the tile map and collects the GroundInfo-tagged objects that ToggleBackground
 * shows or hides. Setup stores the area and writes an offset-based color into every tile before
 * rebuilding. GetAt reports RIVER for water cells of the area's field-type table and NORMAL
 * otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using President.GeometryUtils;
using President.Models;

namespace President {
	using Models.Defs;
	namespace Grid {
		public class BG : MonoBehaviour, IGroundInformationProvider {
			[System.NonSerialized]
			public Transform myTransform;

			[SerializeField]
			List<Range> m_rivers;

			[SerializeField]
			tk2dTileMap m_tileMap;

            GameObject[] m_groundObjects;

			Def<AreaDef>.Ref m_area;

			/// <summary>
			/// TileMapのゲッター
			/// </summary>
			public tk2dTileMap tileMap { get { return m_tileMap; } }
			public AreaDef area {
				get {
					return m_area.Value;
				}
			}

			void Awake() {
				myTransform = transform;

				tileMap.ColorChannel = new tk2dRuntime.TileMap.ColorChannel(tileMap.width, tileMap.height, tileMap.partitionSizeX, tileMap.partitionSizeY);
				tileMap.ColorChannel.Create();

				m_groundObjects = gameObject.GetGameObjectsByTag("GroundInfo");
			}
            public void ToggleBackground(AreaSettingModel model){
                foreach(GameObject obj in m_groundObjects){
                    Debug.LogWarning(obj);
                    obj.SetActive(!model.dontUseGroundInfo);
                }
            }
			public void Setup(Vector2 offset, AreaDef area) {
				m_area = area.Reference;


				var size = new Vector2(50, 50);
				var colors = tileMap.ColorChannel;
				for(int i = 0; i < 51; i++) {
					for(int j = 0; j < 51; j++) {
						// Red comes from offset.x + i + 50 and green from offset.y + j + 50, each
						// divided by 255; with a zero offset, cell i=0, j=0 gets red and green of
						// 50/255.
						colors.SetColor(j, i, new Color((offset.x + i + size.x) / 255f, (offset.y + j + size.y) / 255f, 0));
					}
				}


				// Build applies the colors written above.
				tileMap.Build();
			}

			public GroundType GetAt(int x, int y, bool isCheckSea = false) {
				try {
					// If Setup has not run, the current session user's area is used instead.
					if (m_area == null) {
						new Logger("BG").Error("Area no data. uesd session area");
						m_area = Session.current.user.area.def.Reference;
					}
					var areaFieldType = AreaFieldTypeDef.GetArea(area);
					if(areaFieldType != null) {
						var fieldType = areaFieldType.GetFieldType(x, y);
						if (fieldType != null && fieldType.isWater) {
							return GroundType.RIVER;
						}
						return GroundType.NORMAL;
					}
					return GroundType.NORMAL;
				}
				catch(System.Exception e) {
					ExceptionDebugger.DetectUnsupportedException(e);
					Debug.LogError("exception: " + e);
					return GroundType.NORMAL;
				}
			}
		}
	}
}
