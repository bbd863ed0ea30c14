using UnityEngine;

/// <summary>
/// The story stages "Stage1".."StageN" (one per Stage_info row): the camera with the managers and the note prefabs, the
/// effects, the light and the floor; the prefabs a stage loads by path (the figures, CoinBox, Thief); the HUD's parts.
/// The world scrolls past the player: notes run in +x and reach the hit line (x -1.05 at 120 BPM) at their chart time.
/// </summary>
public static partial class Composition
{
	const float HitLineX = -1.05f;		// EnemyGroupControl.SetData's target x: -0.9 - (2.6 - bar) * 0.25, bar 2 s
	const float PlayerX = -0.35f;		// the body is hit 0.4 past the hit line, after the widest judgement window
	const float Ground = -0.5f;			// floor-1 notes stand here

	/// <summary>n for "Stage"+n when the stage table has row n-1, else 0.</summary>
	static int StageNumber(string scene)
	{
		int n;
		return scene.StartsWith("Stage") && int.TryParse(scene.Substring(5), out n) && GameDefine.dicStageInfoData.ContainsKey(n - 1) ? n : 0;
	}

	static void Stage(int n)
	{
		GameObject[] notes = StageNotes();
		// A boss stage's (boss charts') enemies hit the boss with 20 (above 10: the perfect effect), the player too.
		if (GameDefine.dicStageInfoData[n - 1].NoteNomal.StartsWith("boss")) notes[0].GetComponent<EnemyGroupControl>().damage = 20f;
		StageScene("Stage" + n).AddComponent<MainManager>()._pfCharacter = notes;
		StageDialogue(n);
	}

	/// <summary>A stage's camera with GameManager and BGMManager (the notes' manager is added by the caller), the effects and
	/// the floor.</summary>
	static GameObject StageScene(string floorName)
	{
		GameObject cam = Obj("Main Camera", null, "MainCamera");
		cam.transform.position = new Vector3(-1f, 0.5f, -4f);
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>().playOnAwake = false;
		cam.AddComponent<BGMManager>();
		GameManager gm = cam.AddComponent<GameManager>();
		gm.DirectLight = Obj("Directional Light");
		gm.DirectLight.AddComponent<Light>();
		gm.FeverTimeObject = Obj("FeverTimeObject");
		gm.FeverTimeObject.SetActive(false);

		// The judgements show as text where the hit happened (the renderer's stand-in prints them).
		Effect fx = Add<Effect>("Effect");
		fx.gameObject.tag = "Effect";
		fx._hitGood = Shown("Good", fx.gameObject);
		fx._hitGreat = Shown("Great", fx.gameObject);
		fx._hitExcellent = Shown("Excellent", fx.gameObject);
		fx._hitPerfect = Shown("Perfect", fx.gameObject);
		fx._hitCritical = Shown("Critical", fx.gameObject);
		fx._missEffect = Shown("Miss", fx.gameObject);

		BoxCollider floor = Obj(floorName).AddComponent<BoxCollider>();
		floor.center = new Vector3(0f, Ground - 0.5f, 0f);
		floor.size = new Vector3(20f, 1f, 2f);
		return cam;
	}

	/// <summary>The note prefabs: the charts' note types index this list (1-based), so the order is the charts'.</summary>
	static GameObject[] StageNotes()
	{
		return new[]
		{
			Note("Enemy", "Enemy", 0.3f),
			Note("Bomb", "Bomb", 0.6f),		// flies over a standing player: it hurts when jumped into or struck
			Note("Box", "Box", 0.3f),
			Pickup("obj_common_coin_5", Item.TypeItem.Coin, 5f, 0),
			Pickup("HealthPotion(100)", Item.TypeItem.HealthPotion, 0f, 100),
			Pickup("obj_common_star_big", Item.TypeItem.Score, 100f, 0),
			Note("Boss", "Boss", 0.3f, go => { go.GetComponent<EnemyGroupControl>().bBoss = true; go.GetComponent<CapsuleCollider>().radius = 0.5f; go.GetComponent<CapsuleCollider>().height = 2f; }),
			ShowTimeNote("CoinBox"),
			ShowTimeNote("Thief"),
			Pickup("Alphabet", Item.TypeItem.Alphabet, 0f, 0),
		};
	}

	/// <summary>An inactive effect object whose label reads its name in capitals.</summary>
	static GameObject Shown(string name, GameObject parent)
	{
		GameObject go = Label(name, parent, name.ToUpperInvariant()).gameObject;
		go.SetActive(false);
		return go;
	}

	/// <summary>A note prefab: EnemyGroupControl (spawn x before the stage offset, height over its floor), a physics-moved
	/// body (no gravity) and a trigger the attack and the player's body meet.</summary>
	static GameObject Note(string name, string tag, float height, System.Action<GameObject> more = null)
	{
		return Prefab(name, go =>
		{
			go.tag = tag;
			EnemyGroupControl e = go.AddComponent<EnemyGroupControl>();
			e.pos = new Vector3(-2.35f, 0f, 0f);
			e.offpos = new Vector3(0f, height, 0f);
			go.AddComponent<Animator>();
			Rigidbody rb = go.AddComponent<Rigidbody>();
			rb.isKinematic = true;
			rb.useGravity = false;
			CapsuleCollider c = go.AddComponent<CapsuleCollider>();
			c.isTrigger = true;
			c.radius = 0.1f;
			c.height = 0.6f;
			if (more != null) more(go);
		});
	}

	static GameObject Pickup(string name, Item.TypeItem type, float score, int life)
	{
		return Note(name, "Item", 0f, go =>
		{
			go.GetComponent<EnemyGroupControl>().bNoneAttack = true;
			go.GetComponent<CapsuleCollider>().height = 0.2f;
			Item item = go.AddComponent<Item>();
			item.typeItem = type;
			item.scoreAdd = score;
			item.increaseLife = life;
		});
	}

	/// <summary>The fever stand-ins for enemies and bombs: struck like enemies, they give coins.</summary>
	static GameObject ShowTimeNote(string name)
	{
		return Note(name, "Enemy", 0.3f);
	}

	/// <summary>A figure in a stage: the body the notes hit, the physics on the floor, and the attack collider on the hit line.</summary>
	static GameObject Figure(string name)
	{
		return Prefab(name, go =>
		{
			go.tag = "Player";
			go.transform.position = new Vector3(PlayerX, Ground, 0f);
			go.AddComponent<PlayerPhysics>();
			go.AddComponent<Animator>();
			Rigidbody rb = go.AddComponent<Rigidbody>();
			rb.isKinematic = true;
			rb.useGravity = false;
			BoxCollider body = go.AddComponent<BoxCollider>();
			body.center = new Vector3(0f, 0.3f, 0f);
			body.size = new Vector3(0.3f, 0.6f, 0.4f);
			PlayerController pc = go.AddComponent<PlayerController>();
			pc.evalSound = new AudioClip[1];
			pc.jumpSound = new AudioClip[2];
			pc.itemEatSound = new AudioClip[2];
			pc.CoinHitEffect = Prefab("CoinHitEffect", fx => Obj("Coin_Stars", fx).AddComponent<ParticleSystem>());
			pc.HealthPotionEffect = Prefab("HealthPotionEffect", fx => Obj("HealthPotion_Stars", fx).AddComponent<ParticleSystem>());
			pc._EffectAlphabet = Prefab("EffectAlphabet", fx => Obj("Flash", fx).AddComponent<ParticleSystem>());

			// Reaches ±0.4 around the hit line (0.3 + a note's 0.1): every judgement window, and no further.
			GameObject attack = Obj("AttackCollider", go, "AttackCollider");
			attack.transform.localPosition = new Vector3(HitLineX - PlayerX, 0f, 0f);
			AttackColliderControl acc = attack.AddComponent<AttackColliderControl>();
			acc.collider = attack.AddComponent<BoxCollider>();
			acc.collider.isTrigger = true;
			acc.collider.center = new Vector3(0f, 0.4f, 0f);
			acc.collider.size = new Vector3(0.6f, 0.8f, 1f);
		});
	}

	/// <summary>The stage's prefabs loaded by path: the figures of the Character table, the fever stand-ins.</summary>
	static void RegisterStage()
	{
		for (int i = 0; i < CharacterCount; i++)
		{
			string name = "Char" + i.ToString("00");
			Resources.RegisterPrefab("Prefabs/RealChar/" + name, () => Figure(name));
		}
		Resources.RegisterPrefab("Prefabs/Characters/CoinBox", () => ShowTimeNote("CoinBox"));
		Resources.RegisterPrefab("Prefabs/Characters/Thief", () => ShowTimeNote("Thief"));
	}

	/// <summary>The HUD parts a stage writes: score, gold, combo, count, HP bar, skill texts, the long-note button.</summary>
	static void StageHud(UIGame game)
	{
		game._scoreLabel = Label("Score", game.gameObject);
		game._goldLabel = Label("Gold", game.gameObject);
		game._gameHit._hitLabel = Label("Combo", game._gameHit.gameObject);
		game._counter._countLabel = Label("Count", game._counter.gameObject);
		game._foreBG = Add<UISprite>("HpBar", game.gameObject).gameObject;
		game._SkillEffect = Label("SkillEffect", game.gameObject).gameObject;
		game._SkillCount = Label("SkillCount", game.gameObject).gameObject;
		game._LongNoteBtn = Obj("LongNoteButton", game.gameObject);
		game._LongNoteBtn.AddComponent<TweenPosition>();
	}

	/// <summary>What the result screen needs to open over a finished stage (the screen's own job wires the rest).</summary>
	static void StageResult(UIGameResult result)
	{
		result.gameObject.AddComponent<TweenScale>();
		result._scoreLabel = Counter("Score", result.gameObject, result.gameObject, "ScoreTweenFinish");
		result._exprience = Add<UISprite>("ExpBar", result.gameObject).gameObject;
		result.comboAndPanjung = new UILabel[5];
		string[] names = { "Perfect", "Excellent", "Great", "Good", "Miss" };
		for (int i = 0; i < names.Length; i++) result.comboAndPanjung[i] = Label(names[i], result.gameObject);
	}
}
