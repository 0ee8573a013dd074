/*
 * Lays out the gacha result screen in one of two modes, chosen by how many buildings were drawn.
 * With one building, Setup places copies of it in slot layouts sized by the count and shows its
 * name and up to five passive skills, paged by next and previous buttons. Specialist info is
 * optional, and these elements slide in with staggered iTween moves. With several buildings,
 * SetupMultipleTemporaryBuilding fills icon slots with rarity markers, plus a bonus slot for the
 * main item. SetupOnRetry then sets up the retry cost display, Update keeps the building and
 * specialist image between the anchors each frame, and OnDestroy destroys every building collected
 * in temporaryBuildings.
 */
using UnityEngine;
using System.Collections.Generic;
using President.Models;
using President.Models.Defs;
using President.Grid;
using President.ViewModels;
using System.Text.RegularExpressions;
using DateL = System.DateTime;

using GW = Message.Common_msg;

namespace President
{
	public class GachaResultPanel : Panel
	{
		/// <summary>
		/// Specialist art and definition from the caller. In single-building mode, a null instance
		/// hides the whole specialist section.
		/// </summary>
		public class SpecialistData
		{
			public StaffDef def;
			public Texture2D image;
		}

		[SerializeField]
		private GameObject leftAnchor;
		[SerializeField]
		private GameObject centerAnchor;
		[SerializeField]
		private GameObject bottomAnchor;
		[SerializeField]
		private GameObject leftBottomAnchor;
		[SerializeField]
		private GameObject buildingRoot;

		[SerializeField]
		private GameObject multipleBuildingRoot;

		/// <summary>
		/// Used in single mode: the drawn building, which also fills copy slot 0.
		/// </summary>
		private Building temporaryBuilding;
		/// <summary>
		/// Every building shown in either mode, including the copies; OnDestroy destroys them all.
		/// </summary>
		private List<Building> temporaryBuildings = new List<Building>();
		/// <summary>
		/// The caller's list in multiple mode; OnInfoMultiple indexes it.
		/// </summary>
		private List<Building> temporaryBuildingList = new List<Building>();

		/// <summary>
		/// Slot layouts for one to eight copies, where array n holds the n positions used when n
		/// copies are shown.
		/// </summary>
		[SerializeField]
		private Transform[] tempBuildRoots1 = new Transform[1];
		[SerializeField]
		private Transform[] tempBuildRoots2 = new Transform[2];
		[SerializeField]
		private Transform[] tempBuildRoots3 = new Transform[3];
		[SerializeField]
		private Transform[] tempBuildRoots4 = new Transform[4];
		[SerializeField]
		private Transform[] tempBuildRoots5 = new Transform[5];
		[SerializeField]
		private Transform[] tempBuildRoots6 = new Transform[6];
		[SerializeField]
		private Transform[] tempBuildRoots7 = new Transform[7];
		[SerializeField]
		private Transform[] tempBuildRoots8 = new Transform[8];
		/// <summary>
		/// Filled in Awake so that a copy count can pick its layout by index.
		/// </summary>
		private Transform[][] tempBuildRoots;

		/// <summary>
		/// Per-slot roots and icon sprites for multiple mode. SetupMultipleTemporaryBuilding hides
		/// the slots past the drawn count.
		/// </summary>
		[SerializeField]
		private Transform[] multipleBuildingRoots = new Transform[11];
		[SerializeField]
		private tk2dSprite[] multipleBuildingSprite10 = new tk2dSprite[10];

		[SerializeField]
		private GameObject windowRoot;
		[SerializeField]
		private GameObject windowBG;
		[SerializeField]
		private TextMesh buildingName;
		[SerializeField]
		private GameObject nameBG;
		[SerializeField]
		private tk2dTextMesh gewelText;
		[SerializeField]
		private GameObject retryButtonRoot;
		[SerializeField]
		private Button retryButton;
		[SerializeField]
		private tk2dTextMesh needGewelText;
		[SerializeField]
		private Button backButton;
		[SerializeField]
		private GameObject specialistImage;
		[SerializeField]
		private Material temporaryBuildingMaterial;
		[SerializeField]
		private GameObject specialistInfoRoot;
		[SerializeField]
		private TextMesh specialistInfoText;
		[SerializeField]
		private TextMesh specialistInfoDesc;
		[SerializeField]
		private tk2dSprite specialistIcon;
		[SerializeField]
		private tk2dSprite[] itemIcons;
		[SerializeField]
		private tk2dSprite remaingDiamond;
		[SerializeField]
		private GameObject skillRoot;
		[SerializeField]
		private GachaResultSkillInfo skillInfo;
		[SerializeField]
		private GameObject skillNextButton;
		[SerializeField]
		private GameObject skillPrevButton;

		/// <summary>
		/// The skill rows currently on screen, all of them clones of the hidden skillInfo template.
		/// </summary>
		private List<GachaResultSkillInfo> m_skillInfos = new List<GachaResultSkillInfo>();
		private BuildingDescriptionViewModel buildingDescViewModel;

		[SerializeField]
		private GameObject bonusBuildingRoot;
		[SerializeField]
		private tk2dSprite bonusBuildingSprite;

		[SerializeField]
		private Button informationButton;
		[SerializeField]
		private GameObject numRoot;
		[SerializeField]
		private tk2dTextMesh numText;

		[SerializeField]
		private tk2dSprite specialistRareText;
		[SerializeField]
		private tk2dSlicedSprite specialistRareBG;

		[SerializeField]
		private List<GameObject> multipleSpecialistRareText;
		[SerializeField]
		private List<GameObject> multipleSpecialistRareHalo;
		[SerializeField]
		private GameObject bonusSpecialistRareText;
		[SerializeField]
		private GameObject bonusSpecialistRareHalo;

		public Button RetryButton
		{
			get { return retryButton; }
		}
		public Button BackButton
		{
			get { return backButton; }
		}

		/// <summary>
		/// m_model is the single building's item, and its building definition supplies the skills.
		/// m_mainItemModel is the bonus item, or null when there is none.
		/// </summary>
		GachaItemModel m_model = null;
		GachaItemModel m_mainItemModel = null;

		/// <summary>
		/// Index of the first passive skill on the current page; it changes in steps of five.
		/// </summary>
		int m_skillOffset = 0;

		void Awake()
		{
			//tempBuildRoots配列初期化
			tempBuildRoots = new Transform[8][];
			// Index k holds the layout for k+1 copies, which matches the Mathf.Min(num, 8) - 1
			// lookup in SetupTemporaryBuilding.
			tempBuildRoots[0] = tempBuildRoots1;
			tempBuildRoots[1] = tempBuildRoots2;
			tempBuildRoots[2] = tempBuildRoots3;
			tempBuildRoots[3] = tempBuildRoots4;
			tempBuildRoots[4] = tempBuildRoots5;
			tempBuildRoots[5] = tempBuildRoots6;
			tempBuildRoots[6] = tempBuildRoots7;
			tempBuildRoots[7] = tempBuildRoots8;
		}

		/// <summary>
		/// Moves forward one page of five. For example, with 12 skills the offset goes from 0 to 5
		/// and shows skills 5 to 9, and Next stays because 10 &lt; 12. The next press shows skills
		/// 10 and 11, and 15 &gt;= 12 hides Next.
		/// </summary>
		public void OnNextSkill()
		{
			m_skillOffset += 5;
			ShowSkill();
			BuildingDef bd = m_model.building;
			if(m_skillOffset + 5 >= bd.passiveSkills.Count)
			{
				skillNextButton.SetActive(false);
			}
			skillPrevButton.SetActive(true);
		}

		/// <summary>
		/// Moves back one page and always shows Next again. Prev hides once the offset reaches the
		/// first page.
		/// </summary>
		public void OnPrevSkill()
		{
			m_skillOffset -= 5;
			ShowSkill();
			skillNextButton.SetActive(true);
			if(m_skillOffset <= 0)
			{
				skillPrevButton.SetActive(false);
			}
		}

		/// <summary>
		/// Rebuilds the visible page. The previous clones are destroyed first, then the template is
		/// cloned for skills offset through min(offset+5, count)-1, with rows stacked 43 units
		/// apart below the template. Unlike Setup, it neither skips null skills nor animates.
		/// </summary>
		private void ShowSkill()
		{
			BuildingDef bd = m_model.building;

			int toSkillNum = Mathf.Min(m_skillOffset + 5, bd.passiveSkills.Count);

			foreach(GachaResultSkillInfo skill in m_skillInfos)
			{
				Destroy(skill.gameObject);
			}
			m_skillInfos.Clear();

			int count = 0;
			for(int i=m_skillOffset; i<toSkillNum; i++)
			{
				BuildingPassiveSkill skillDef = bd.passiveSkills[i];
				GameObject newSkillInfo = GameObject.Instantiate(skillInfo.gameObject) as GameObject;
				GachaResultSkillInfo resultInfo = newSkillInfo.GetComponent<GachaResultSkillInfo>();
				resultInfo.transform.parent = skillInfo.transform.parent;
			

				// The non-greedy pattern removes each angle-bracket tag on its own, so
				// "<b>+10%</b>" becomes "+10%".
				resultInfo.Desc.text = Regex.Replace(skillDef.GetSkillDescription(), "<.*?>", string.Empty);
				resultInfo.LevelNum.text = string.Format(GameString.GetString(GW.BUILDING_INFO_UNLOCKLEVEL), skillDef.level);

				resultInfo.transform.localPosition = skillInfo.transform.localPosition + Vector3.up * (-43 * count);
				resultInfo.gameObject.SetActive(true);
				m_skillInfos.Add(resultInfo);

				count ++;
			}
		}

		/// <summary>
		/// Single mode is used when exactly one building is given, taking the first element of each
		/// list; multiple mode handles any other count. The method returns false only when the
		/// single model has no building definition, and the copies are already placed by then.
		/// </summary>
		public bool Setup(List<Building> building, List<Texture2D> icon, List<GachaItemModel> buildingModel, GachaItemModel mainItem, Texture2D mainItemIcon, GachaResultPanel.SpecialistData specialist)
		{
			if (building.Count == 1)
			{
				temporaryBuilding = building[0];
				m_model = buildingModel[0];

				// The number of copies follows the model's count; a count of 3, for example, uses
				// the three-slot layout.
				SetupTemporaryBuilding(m_model.count);
	
				//建物名 
				BuildingDef bd = m_model.building;
				if(null == bd)
				{
					return false;
				}

				TemporaryBoundBuilding temp = bd.GetTemporary();
				buildingName.text = bd.name;
				Vector3 pos = nameBG.transform.localPosition;
				// The current position is given as the tween target before the object is moved 660
				// units left, so the name slides in from the left over 0.5 s.
				iTween.MoveTo(nameBG.gameObject, iTween.Hash (
					"position", pos, 
					"islocal", true,
					"time", 0.5f, 
					"easetype", iTween.EaseType.easeOutQuad
					));
				nameBG.transform.localPosition = pos + Vector3.left * 660;
	
				// The template stays hidden and only its clones are displayed; paging stays off
				// until the delayed check below.
				skillInfo.gameObject.SetActive (false);
				skillNextButton.SetActive (false);
				skillPrevButton.SetActive (false);
				
				//説明文
				//自分の要素よりスキルの高さを合わせる
				float specialistInfoPosy = 0f;
				if (bd.passiveSkills.Count == 0) {
					skillInfo.DispNone ();
				} else {
					int count = 0;
					foreach(BuildingPassiveSkill skillDef in bd.passiveSkills)
					{
						if(null == skillDef)
						{
							continue;
						}

						GachaResultSkillInfo newSkillInfo = null;
						// At most five rows are built here. Null entries are skipped without using
						// up a row, and skills beyond the fifth are reached by paging.
						if (count == 5) {
							break;
						}
						GameObject newSkillInfoObj = GameObject.Instantiate(skillInfo.gameObject) as GameObject;
						newSkillInfo = newSkillInfoObj.GetComponent<GachaResultSkillInfo>();
						newSkillInfo.transform.parent = skillInfo.transform.parent;

						newSkillInfo.Desc.text = Regex.Replace(skillDef.GetSkillDescription(), "<.*?>", string.Empty);
						newSkillInfo.LevelNum.text = string.Format(GameString.GetString(GW.BUILDING_INFO_UNLOCKLEVEL), skillDef.level);
						
						newSkillInfo.transform.localPosition = skillInfo.transform.localPosition + Vector3.up * (-43 * count);
						newSkillInfo.gameObject.SetActive(true);
						// Keeps the y of the lowest row so that the specialist block can sit 68
						// units below it.
						specialistInfoPosy = newSkillInfo.transform.localPosition.y;
						m_skillInfos.Add(newSkillInfo);

						count ++;
					}

					count = 0;
					foreach(GachaResultSkillInfo resultInfo in m_skillInfos)
					{
						//0.5秒ずつずらして表示
						iTween.MoveTo(resultInfo.gameObject, iTween.Hash ( 
							"position", resultInfo.transform.localPosition, 
							"islocal", true,
							"time", 0.5f, 
							"delay", (count + 1) * 0.5f, 
							"easetype", iTween.EaseType.easeOutQuad
							));
						// This shift comes after the tween is queued, so each row starts 350 units
						// right of its place. Row k begins at (k+1)*0.5 s, which puts the fifth
						// row at 2.5 s.
						resultInfo.transform.localPosition = resultInfo.transform.localPosition + Vector3.right * 350;
	
						count ++;
					}

					// Next appears only once every row has finished sliding; with five rows that
					// happens at 3 s.
					UnityUtils.InvokeAfterSeconds(this, (count + 1) * 0.5f, ()=>{
						//6つ以上つかってたら、送り表示
						if(bd.passiveSkills.Count > 5)
						{
							skillNextButton.SetActive (true);
						}
					});
				}

				//根っこの位置軌道調節
				int coutSkills = ((m_skillInfos.Count != 0) ? m_skillInfos.Count : 1);
				//なんかLayoutしてるぽいので　GameObject制御する
				if(specialist == null) 
				{
					specialistInfoRoot.SetActive (false);
					specialistImage.SetActive (false);
					specialistImage.renderer.material.mainTexture = null;
					specialistRareBG.gameObject.SetActive (false);
					specialistRareText.gameObject.SetActive (false);
				}
				else
				{
					specialistInfoRoot.SetActive (true);
					specialistImage.SetActive (true);
					specialistImage.renderer.material.mainTexture = specialist.image;
					
					specialistInfoText.text = specialist.def.name;
					// The description and icon come from the drawn building's active skill;
					// specialist.def supplies only the name.
					specialistInfoDesc.text = temporaryBuilding.model.def.activeSkill.GetSkillDescription(null);
					specialistIcon.SetSprite(temporaryBuilding.model.def.activeSkill.descDef.staff.image);
					specialistInfoRoot.transform.localPosition = new Vector3(specialistInfoRoot.transform.localPosition.x,specialistInfoPosy - 68f,specialistInfoRoot.transform.localPosition.x);
					// Slides in just after the last skill row; with three rows the delay is
					// (3+1)*0.5 = 2 s.
					iTween.MoveTo (specialistInfoRoot.gameObject, iTween.Hash (
						"position", specialistInfoRoot.transform.localPosition, 
						"islocal", true,
						"time", 0.5f, 
						"delay", (m_skillInfos.Count + 1) * 0.5f, 
						"easetype", iTween.EaseType.easeOutQuad
						));
					specialistInfoRoot.transform.localPosition = specialistInfoRoot.transform.localPosition + Vector3.right * 350;
	
					//特殊キャラユニーク表示
					specialistRareBG.gameObject.SetActive (true);
					specialistRareText.gameObject.SetActive (true);
					Vector3 spbgPos = specialistRareBG.transform.localPosition;
					Vector3 sprtPos = specialistRareText.transform.localPosition;
					// The rarity background and text start 400 units left and slide back, the text
					// 0.5 s after the background.
					specialistRareBG.transform.localPosition = spbgPos + new Vector3 (-400, 0, 0);
					specialistRareText.transform.localPosition = sprtPos + new Vector3 (-400, 0, 0);
					iTween.MoveTo(specialistRareBG.gameObject, iTween.Hash(
						"position", spbgPos,
						"islocal",true,
						"time", 0.5f,
						"delay", 0.5f,
						"easetype",iTween.EaseType.easeOutQuad
					));
					iTween.MoveTo(specialistRareText.gameObject, iTween.Hash(
						"position", sprtPos,
						"islocal",true,
						"time", 0.5f,
						"delay", 1.0f,
						"easetype",iTween.EaseType.easeOutQuad
					));
				}

				//スキルの1行の長さは 0.5ので 2秒までのびる(もしくはスペシャリストの説明分)
				float skillComeOutTime = coutSkills * 0.5f * 49f + ((specialist!=null)? 41  : 0f);
				// The skill block's height grows with the row count, and zero rows count as one.
				// For example, three rows plus a specialist give 3*0.5*49+41 = 114.5.
				skillRoot.transform.localPosition = new Vector3(skillRoot.transform.localPosition.x, skillComeOutTime, skillRoot.transform.localPosition.z);
				// Kept hidden until SetupOnRetry runs.
				retryButtonRoot.SetActive(false);

				//個数表示
				if(1 == m_model.count)
				{
					numRoot.SetActive(false);
				}
				else
				{
					numRoot.SetActive(true);
					numText.text = m_model.count.ToString();
					// Placed 12 units past the rendered width of the name text, so the count
					// follows the length of the name.
					numRoot.transform.localPosition = new Vector3
						(buildingName.transform.localPosition.x + buildingName.renderer.bounds.size.x + 12.0f, 
						numRoot.transform.localPosition.y,
						numRoot.transform.localPosition.z
						);
				}

				// Hides the container for multiple mode; multiple mode does the reverse for
				// buildingRoot's parent.
				multipleBuildingRoot.transform.parent.gameObject.SetActive(false);

				m_mainItemModel = mainItem;
				if(mainItem != null)
				{
					bonusBuildingSprite.SetSprite(mainItem.building.icon);
				}
				bonusBuildingRoot.SetActive(mainItem != null);
			}
			else
			{
				temporaryBuildingList = building;
				m_mainItemModel = mainItem;

				// m_mainItemModel is set first because SetupMultipleTemporaryBuilding reads it
				// both to check counts and to fill the bonus slot.
				SetupMultipleTemporaryBuilding(buildingModel, icon);
				buildingRoot.transform.parent.gameObject.SetActive(false);
				buildingName.gameObject.SetActive(false);
				nameBG.SetActive(false);
				skillRoot.SetActive(false);
				specialistInfoRoot.SetActive(false);
				specialistImage.SetActive(false);
				specialistImage.renderer.material.mainTexture = null;
				specialistRareBG.gameObject.SetActive (false);
				specialistRareText.gameObject.SetActive (false);
				multipleBuildingRoot.transform.parent.gameObject.SetActive(true);

				bonusBuildingRoot.SetActive(mainItem != null);
			}

			return true;
		}

		/// <summary>
		/// Shows the retry row. The balance shows the user's count of the given item, or gold when
		/// the item is null, with group separators (12345 becomes 12,345). A needNum of -1 or less
		/// hides the retry button; otherwise the cost appears with the item icons or the diamond
		/// marker.
		/// </summary>
		public void SetupOnRetry(int needNum, SpriteRepresentation buttonImg, ItemDef item)
		{
			retryButtonRoot.SetActive(true);
			gewelText.text = item != null ? SingletonBehaviour<GridFacade>.Instance.currentUser.items.GetCount(item).ToString("#,0") : SingletonBehaviour<GridFacade>.Instance.currentUser.gold.ToString("#,0");

			Transform again = retryButton.transform.FindChild("Again");
			if(again != null)
			{
				// The child named Again pulses between its normal scale and 1.3x, ping-ponging
				// every 0.5 s.
				iTween.ScaleTo(again.gameObject, iTween.Hash("scale", new Vector3(1.3f, 1.3f, 1.0f),"time",0.5f,"looptype",iTween.LoopType.pingPong,"easetype",iTween.EaseType.easeOutExpo));
			}

			// Takes the first child sprite named Button; the new sprite is applied only when both
			// it and buttonImg exist.
			tk2dSprite buttonImage = System.Linq.Enumerable.FirstOrDefault<tk2dSprite>(retryButton.transform.GetComponentsInChildren<tk2dSprite>(),(tk2dSprite s) => s.name=="Button");

			if(buttonImage != null && buttonImg != null)
			{   
				buttonImage.SetSprite(buttonImg);
			}

			if (-1 < needNum)
			{
				retryButton.gameObject.SetActive(true);
				needGewelText.text = needNum.ToString();
				// Costs of three or more digits move the label to a fixed position.
				if (100 <= needNum) 
				{
					needGewelText.gameObject.transform.localPosition = new Vector3(-40.4f,-22.8f,needGewelText.gameObject.transform.localPosition.y);
				}

				if(item != null)
				{
					foreach(tk2dSprite icon in itemIcons)
					{
						icon.gameObject.SetActive(true);
						icon.SetSprite(item.icon);
						remaingDiamond.gameObject.SetActive(false);
					}
				}
				else
				{
					foreach(tk2dSprite icon in itemIcons)
					{
						icon.gameObject.SetActive(false);
					}
					remaingDiamond.gameObject.SetActive(true);
				}
			}
			else
			{
				retryButton.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Places num copies of temporaryBuilding. The original fills slot 0 and clones fill the
		/// rest, up to eight, all within the layout for min(num, 8). Every copy goes into
		/// temporaryBuildings.
		/// </summary>
		private void SetupTemporaryBuilding(int num)
		{
			if (temporaryBuilding == null) return;

			//一応
			buildingRoot.transform.localScale = new Vector3(0.75f, 0.75f, 1f);

			// The layer is set before any cloning, so copies are made from an object already on
			// the GameUI layer.
			temporaryBuilding.gameObject.SetLayer(LayerMask.NameToLayer("GameUI"), true);
			
			float _tempBuildScale = 1f;
			Vector2 center = Vector2.zero;
			Vector2 size = Vector2.zero;

			for (int i = 0; i < num; i++)
			{
				Building newBuilding = null;

				
				if (i == 0)
				{
					newBuilding = temporaryBuilding;
					MeshCollider collider = newBuilding.sprite.Collider;
					// Without a collider, the fit scale stays 1 and the center and size stay zero
					// for the placement below.
					if(collider == null)
					{
						temporaryBuilding.transform.localPosition = new Vector3(40f, 0, 0);
					}
					else
					{
						var bounds = collider.sharedMesh.bounds;
						size = new Vector2(bounds.size.x, bounds.size.y);
						center = new Vector2(bounds.center.x, bounds.center.y);
						// The fit scale limits the mesh to 400 wide and 350 tall, and never goes
						// above 4x. A 200x100 mesh, for example, gives min(4, 3.5, 2.0) = 2.0.
						_tempBuildScale = Mathf.Min(4.0f, Mathf.Min(350.0f / size.y, 400.0f / size.x));
					}
				}
				else
				{
					// No copies are made past the eighth; the loop stops there.
					if (i == 8) break;
					newBuilding = (GameObject.Instantiate(temporaryBuilding.gameObject) as GameObject).GetComponent<Building>();
				}
				newBuilding.transform.parent = tempBuildRoots[(Mathf.Min(num, 8 ) - 1)][i];

				float scale = GetTempBuildingScale(Mathf.Min(num, 8));

				// The vertical offset is never positive. With size.y 100, center.y 50 and scales 2
				// and 1, (175-50)*2 = 250 clamps to 0. With size.y 400, center.y 0 and a product
				// of 0.875, (175-400)*0.875*0.5 gives about -98.4.
				float originalY = Mathf.Min( 0f,(175f-(size.y-center.y))*_tempBuildScale*scale )*0.5f;

				// Cancels the mesh center at the applied scale and then shifts the building 40
				// units right.
				newBuilding.transform.localPosition = new Vector3(-center.x * _tempBuildScale * scale + 40f, originalY ,0f);
				newBuilding.transform.localRotation = Quaternion.identity;
				newBuilding.transform.localScale = new Vector3(_tempBuildScale * scale, _tempBuildScale * scale, 1f);

				temporaryBuildings.Add(newBuilding);
			}
		}

		/// <summary>
		/// Shows multiple mode as icons rather than placed meshes. Each of the first buildingCount
		/// entries turns on a slot, takes its definition icon, and shows a rarity halo and text
		/// when its building has a staff. The remaining slots, up to ten, are hidden. If the lists
		/// are null, the counts don't match or any building is null, the method returns before
		/// changing anything.
		/// </summary>
		private void SetupMultipleTemporaryBuilding(List<GachaItemModel> buildingModelList, List<Texture2D> iconList)
		{
			// When a main item exists, the building list must hold one more entry than the model
			// list; that last entry gets no slot.
			if (null == temporaryBuildingList ||
				null == buildingModelList   ||
				temporaryBuildingList.Count != (buildingModelList.Count + ((m_mainItemModel == null) ? 0 : 1))
				)
			{
				return;
			}

			foreach (Building building in temporaryBuildingList)
			{
				if(null == building)
				{
					return;
				}
			}
			
			multipleBuildingRoot.transform.localScale = new Vector3(0.75f, 0.75f, 1f);

			foreach(Building b in temporaryBuildingList)
			{
				b.gameObject.SetLayer(LayerMask.NameToLayer("GameUI"), true);
			}

			float tempBuildScale = 1f;
			Vector2 center = Vector2.zero;
			Vector2 size = Vector2.zero;
			
			//10箇所を擬似的に扱う
			int buildingCount = temporaryBuildingList.Count - ((m_mainItemModel == null) ? 0 : 1);
			int createCount =0;

			for (createCount = 0; createCount < buildingCount; createCount++)
			{
				multipleBuildingRoots[createCount].gameObject.SetActive(true);

				Building newBuilding = temporaryBuildingList[createCount];


				multipleBuildingSprite10[createCount].SetSprite(temporaryBuildingList[createCount].model.def.icon);

				//建物にレア度表示ついている場合
				StaffDef staff = GetStaffDef(buildingModelList[createCount].buildingId);
				multipleSpecialistRareHalo[createCount].SetActive(staff != null);
				multipleSpecialistRareText[createCount].SetActive(staff != null);

				// Added to the list so that OnDestroy also destroys the caller's building objects.
				temporaryBuildings.Add(newBuilding);
			}

			for ( ; createCount < multipleBuildingSprite10.Length; createCount++)
			{
				multipleBuildingRoots[createCount].gameObject.SetActive(false);
			}


			if(m_mainItemModel != null)
			{
				bonusBuildingSprite.SetSprite(m_mainItemModel.building.icon);

				//特殊キャラ表示
				StaffDef staff = GetStaffDef(m_mainItemModel.buildingId);
				bonusSpecialistRareHalo.SetActive(staff != null);
				bonusSpecialistRareText.SetActive(staff != null);
			}
		}

		/// <summary>
		/// Shrink factor for each copy, by copy count; three copies, for example, are drawn at 0.6.
		/// Counts that aren't listed give 1.
		/// </summary>
		private float GetTempBuildingScale(int num)
		{
			switch(num)
			{
			case 1:
				return 1.0f;
			case 2:
				return 0.75f;
			case 3:
				return 0.60f;
			case 4:
				return 0.50f;
			case 5:
				return 0.5f;
			case 6:
				return 0.5f;
			case 7:
				return 0.45f;
			case 8:
				return 0.40f;
			case 10:
				return 0.6f;
			default:
				return 1.0f;
			}
		}

		protected override void Update()
		{
			base.Update();
			// Each frame, the single-mode building is placed 60% of the way from the left anchor
			// to the center horizontally and 70% of the way from the bottom anchor vertically. The
			// specialist image uses 40% and 60%, at depth -150 and scale 18.
			Vector3 pos = Vector3.Lerp(leftAnchor.transform.localPosition, centerAnchor.transform.localPosition, 0.6f);
			Vector3 posY = Vector3.Lerp(bottomAnchor.transform.localPosition, centerAnchor.transform.localPosition, 0.7f);
			buildingRoot.transform.localPosition = new Vector3(pos.x, posY.y, 0);

			pos = Vector3.Lerp(leftAnchor.transform.localPosition, centerAnchor.transform.localPosition, 0.4f);
			posY = Vector3.Lerp(bottomAnchor.transform.localPosition, centerAnchor.transform.localPosition, 0.6f);
			specialistImage.transform.localPosition = new Vector3(pos.x, posY.y,-150f);
			specialistImage.transform.localScale = new Vector3(18f, 18f,1f);
		}

		private void OnDestroy()
		{
			// Destroys every building shown, including the original single-mode building and the
			// buildings passed in for multiple mode.
			foreach (Building building in temporaryBuildings)
			{
				if (building != null)
				{
					Destroy(building.gameObject);
				}
			}
			
			temporaryBuildings.Clear();
			temporaryBuilding = null;
		}

		private void OnInfo()
		{
			// Uses temporaryBuilding, which is set only in single mode.
			GameUI.Instance.ShowBuildingInfo(temporaryBuilding.model.def);
		}

		private void OnInfoMultiple(Button b)
		{
			Regex re = new Regex("[^0-9]");

			// Only the digits of the button name are kept, so a name whose digits are 3 gives slot
			// index 2.
			string tmp = re.Replace(b.name,"");

			int num = int.Parse(tmp) - 1;//建物は0番から始まる、番号は1から始まる

			GameUI.Instance.ShowBuildingInfo(temporaryBuildingList[num].model.def);
		}

		private void OnInfoBonus()
		{
			GameUI.Instance.ShowBuildingInfo(m_mainItemModel.building);
		}

		/// <summary>
		/// Hides or shows the retry row, the back button and the info button together.
		/// </summary>
		public void DisableButtons()
		{
			retryButtonRoot.SetActive(false);
			backButton.gameObject.SetActive(false);
			informationButton.gameObject.SetActive(false);
		}
		public void EnableButtons()
		{
			retryButtonRoot.SetActive(true);
			backButton.gameObject.SetActive(true);
			informationButton.gameObject.SetActive(true);
		}

		/// <summary>
		/// Returns the staff tied to a building's active skill. The result is null when the
		/// building has no active skill or the skill has no description definition. A non-null
		/// result turns on the rarity markers.
		/// </summary>
		StaffDef GetStaffDef(int BuildingId)
		{
			BuildingDef bdef = Def<BuildingDef>.Get(BuildingId);
			if(bdef.activeSkill == null){
				return null;
			}
			if(bdef.activeSkill.descDef == null){
				return null;
			}
			return bdef.activeSkill.descDef.staff;
		}
	}
}
