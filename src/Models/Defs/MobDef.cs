namespace President.Models.Defs
{
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// モブの定義。
	/// </summary>
	[StaticSerializable]
	public class MobDef : Def<MobDef>
	{
		/// <summary>
		/// モブのタイプ。
		/// </summary>
		[SerializableField("type", desc: "Mobのタイプ")]
		protected MobType m_type;

		/// <summary>
		/// 雰囲気。
		/// </summary>
		[SerializableField("themeId", desc: "雰囲気")]
		protected Def<ThemeDef>.Ref m_theme;

		/// <summary>
		/// 出現レベル。
		/// </summary>
		[SerializableField("appearLevel", desc: "出現レベル")]
		protected XorInt m_appearLevel;

		/// <summary>
		/// モデルのファイル名。
		/// </summary>
		[SerializableField("charaFileName", desc: "モデルのファイル名")]
		protected TranslateModel m_fileName;

		/// <summary>
		/// サウンドのファイル名。
		/// </summary>
		[Optional]
		[SerializableField("soundFileName")]
		protected TranslateModel m_soundFile;
		
		/// <summary>
		/// 顔アイコンのファイル名。
		/// </summary>
		[Optional]
		[SerializableField("faceFileName", desc: "顔アイコンのファイル名")]
		protected TranslateModel m_faceFile;

		/// <summary>
		/// スケール。
		/// </summary>
		[SerializableField("scale", desc: "スケール")]
		protected XorInt m_scale;

		/// <summary>
		/// スピード。
		/// </summary>
		[SerializableField("speed", desc: "モブの動作速度")]
		protected XorInt m_speed;

		/// <summary>
		/// 寿命。
		/// </summary>
		[SerializableField("lifetime", desc: "モブが消えるまでの時間")]
		[TemporaryOptional]
		[System.Obsolete]
		protected XorInt m_life;

		/// <summary>
		/// 事故率。
		/// </summary>
		[SerializableField("actionRate", desc: "エンストなどの発生確率")]
		protected XorInt m_actionRate;

		/// <summary>
		/// スポーンゾーン。
		/// </summary>
		[SerializableField("zone", desc: "1:どこでも,2:自分の街,3:他人の街,4:自分の島")]
		[TemporaryOptional]
		protected XorInt m_zone;

		/// <summary>
		/// あたり判定。
		/// </summary>
		[SerializableField("colliderParams", desc: "当たり判定")]
		[TemporaryOptional]
		protected MobColliderModel m_colliderParams;

		/// <summary>
		/// モブメッセージ。
		/// </summary>
		[Optional]
		[SerializableField("mobMessages")]
		protected List<MobMessageModel> m_mobMessages;

		/// <summary>
		/// <see cref="President.Models.Defs.MobDef.m_type"/> のプロパティ。
		/// </summary>
		public MobType type
		{
			get
			{
				return this.m_type;
			}
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MobDef.m_theme"/> のプロパティ。
		/// </summary>
		public ThemeDef theme
		{
			get
			{
				return this.m_theme.Value;
			}
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MobDef.m_appearLevel"/> のプロパティ。
		/// </summary>
		public int appearLevel
		{
			get
			{
				return this.m_appearLevel;
			}
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MobDef.m_fileName"/> のプロパティ。
		/// </summary>
		public string fileName
		{
			get
			{
				return this.m_fileName;
			}
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MobDef.m_soundFile"/> のプロパティ。
		/// </summary>
		public string soundFile
		{
			get
			{
				return this.m_soundFile;
			}
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MobDef.m_faceFile"/> のプロパティ。
		/// </summary>
		public string faceFile
		{
			get
			{
				return this.m_faceFile;
			}
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MobDef.m_scale"/> のプロパティ。
		/// </summary>
		public int scale
		{
			get
			{
				return this.m_scale;
			}
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MobDef.m_speed"/> のプロパティ。
		/// </summary>
		public int speed
		{
			get
			{
				return this.m_speed;
			}
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MobDef.m_life"/> のプロパティ。
		/// </summary>
		public int life
		{
			get
			{
				return this.m_life;
			}

			// This is the only setter in the class, and it replaces the loaded lifetime for every
			// reader of this shared definition.
			set 
			{
				this.m_life = (XorInt)value;
			}
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MobDef.m_actionRate"/> のプロパティ。
		/// </summary>
		public int actionRate
		{
			get
			{
				return this.m_actionRate;
			}
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MobDef.m_zone"/> のプロパティ。
		/// </summary>
		public int zone
		{
			get
			{
				return this.m_zone;
			}
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MobDef.m_colliderParams"/> のプロパティ。
		/// </summary>
		public MobColliderModel colliderParams
		{
			get
			{
				return this.m_colliderParams;
			}
		}
		
		/// <summary>
		/// <see cref="President.Models.Defs.MobDef.m_mobMessages"/> のプロパティ。
		/// </summary>
		public List<MobMessageModel> mobMessages
		{
			get
			{
				return this.m_mobMessages;
			}
		}

		/// <summary>
		/// ガチャモブか判定。
		/// </summary>
		public bool isGachaMob
		{
			get
			{
				// Every theme id except 1 counts as a gacha mob, so adding a theme makes its mobs
				// gacha mobs.
				return this.theme.id != 1;
			}
		}

		/// <summary>
		/// イベント発生モブか判定。
		/// </summary>
		public bool isHappeningMob
		{
			get
			{
				// mobMessages is optional in master data, and Enumerable.Any throws
				// ArgumentNullException on a null list, so this and the other message checks need
				// the list loaded.
				return this.mobMessages.Any(m=>m.type == FeelingType.HAPPENING1 || m.type == FeelingType.HAPPENING2);
			}
		}

		/// <summary>
		/// おしらせ探しモブか。
		/// </summary>
		public bool isHuntMob
		{
			// Covers both hunt kinds, so a Cheshire hunt mob is also true here; use
			// isCheshireHuntMob to tell them apart.
			get{ return this.mobMessages.Any(m=>m.type == FeelingType.CHESHIRE_HUNT || m.type == FeelingType.HUNT); }
		}

		/// <summary>
		/// チェシャおしらせ探しモブか。
		/// </summary>
		public bool isCheshireHuntMob
		{
			get{ return this.mobMessages.Any(m=>m.type == FeelingType.CHESHIRE_HUNT); }
		}

		/// <summary>
		/// おしらせ探し助けモブかチェシャおしらせ探し助けモブか。
		/// </summary>
		public bool isHuntHelpMob
		{
			get{ return this.mobMessages.Any(m=>m.type == FeelingType.CHESHIRE_HUNT_HELP || m.type == FeelingType.HUNT_HELP); }
		}

		/// <summary>
		/// ペニーのMobDefを取得します
		/// ペニーは常駐しているため処理を軽減する目的
		/// </summary>
		public static MobDef GetPenny()
		{
			// The fixed id is resolved on every call; it must match the master-data row.
			return President.Def<President.Models.Defs.MobDef>.Get(22);
		}

		/// <summary>
		/// トラックのMobDefを取得します
		/// </summary>
		public static MobDef GetTruck()
		{
			return President.Def<President.Models.Defs.MobDef>.Get(57);
		}

		/// <summary>
		/// 今のゾーンＩＤの取得。
		/// </summary>
		public static List<int> GetCurrentZone()
		{
			// The commercial inner area gets only zones 5 and 6, and the friend and island rules
			// below are skipped.
			if (President.Grid.GridFacade.Instance.session.user.area.isCommercialInnerArea) {
				return new List<int> {5, 6};
			} else {
				// Zone 6 is in both branches. For example, your own town in area 5 gives {1, 6, 2,
				// 4}, while a friend's town gives {1, 6, 3}, in insertion order.
				List<int> zones = new List<int> {1, 6};

				bool isFriend = President.Grid.GridFacade.Instance.session.isFriendView;
				// isFriend is tested twice so that exactly one of zone 2 or zone 3 is added.
				if (!isFriend) {
					zones.Add(2);
				}
				if (isFriend) {
					zones.Add(3);
				}
				
				var areaId = President.Grid.GridFacade.Instance.session.user.areaId;
				if (!isFriend) {	//他プレイヤの島では出現しないゾーンを追加
					// Zone 4 is added only for your own town and only for these two area ids.
					if (areaId == 5 || areaId == 20105) {
						zones.Add(4);
					}
				}
				return zones;
			}
		}


		/// <summary>
		/// 指定したType内のIDを返す
		/// 存在しない場合は空のリストが戻り値
		/// </summary>
		public static List<MobDef> GetMobTypes(MobType type)
		{
			// An unknown type returns an empty id list, so the result is empty, never null.
			var idList = Indexer<MobTypeIndexer>().Get(type);
			return idList.Select(x => Def<MobDef>.Get(x)).ToList();
		}

		/// <summary>
		/// お守りモブか判定
		/// </summary>
		public bool isMatryoshka
		{
			get
			{
				// Matches the name anywhere in fileName, using culture-sensitive IndexOf(string).
				if (fileName.IndexOf("Skill_Mob_RusMatryoshkaA_A_001") != -1) {
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// True when any message is one of the three drifting types.
		/// </summary>
		public bool isDriftingThing {
			get { return mobMessages.Any(m=>m.type == FeelingType.DRIFTING0 || m.type == FeelingType.DRIFTING1 || m.type == FeelingType.DRIFTING2 ); }
		}
	}
}
