/// <summary>
/// エフェクトコード.
/// </summary>
public enum eEffectCd : int
{
	/// <summary> ダッシュ1種類目 </summary>
	Dash1 = 0,

	/// <summary> ダッシュ2種類目 </summary>
	Dash2,

	/// <summary> ダッシュ3種類目 </summary>
	Dash3,

	/// <summary> 毒 </summary>
	Poison,

	/// <summary> 眠り </summary>
	Sleep,

	/// <summary> 麻痺 </summary>
	Paralysis,

	/// <summary> 氷結 </summary>
	Ice,

	/// <summary> 状態異常回復 </summary>
	StatusRecovery,

	/// <summary> 風 </summary>
	MoleWind,

	/// <summary> 攻撃ダメージ食らう </summary>
	DamageAttack,

	/// <summary> シールドダメージ食らう </summary>
	DamageShield,

	/// <summary> 回復 </summary>
	DamageHeal,

	/// <summary> 再生 </summary>
	DamageRegene,

	/// <summary> ブレーキ </summary>
	Brake,

	/// <summary> 攻撃力アップ </summary>
	AtkUp,

	/// <summary> 防御力アップ </summary>
	DefUp,

	/// <summary> 攻撃力ダウン </summary>
	AtkDown,

	/// <summary> バリア </summary>
	InvalidDamageVec,

	/// <summary> スペシャル大ダメージ </summary>
	SpecialAttackCritical,

	/// <summary> 毒玉 </summary>
	PoisonBall,

	/// <summary> 毒玉命中 </summary>
	PoisonBallHit,

	/// <summary> クラッカー </summary>
	Cracker,

	/// <summary> キラキラ開始 </summary>
	GlitterStart,

	/// <summary> キラキラ </summary>
	Glitter,
	/// <summary> 自身のコマンドだけが無効状態 </summary>
	CancelMyCommand,
	/// <summary> 他のコマンドすべてが無効状態 </summary>
	CancelOtherCommand,
	/// <summary> ランタン1つ目のエフェクト </summary>
	FairyLanthanumFirst,
	/// <summary> ランタン2つ目のエフェクト</summary>
	FairyLanthanumSecond,
	/// <summary> ゴールランタンのエフェクト</summary>
	GoalLanthanum,
	/// <summary> 宝箱(進行方向表示)のエフェクト </summary>
	TreasureGetTrail,
	/// <summary> フェアリー(進行方向表示)のエフェクト </summary>
	FairyGetTrail,

	/// <summary> 攻撃コマンドの取り消し(青) </summary>
	AttackCommandCancelAttack,

	/// <summary> 攻撃コマンドの取り消し(赤) </summary>
	AttackCommandCanceldef,

	/// <summary> 重り命中 </summary>
	SpecialAttackWeight,

	/// <summary> 武器モデル </summary>
	SpecialAttackQuaverweapon,

	// 以下は読み込む画像が同じ既存のコードの別名.
	Dust = MoleWind,
	Trail_Break = Brake,
	Trail_Dash1 = Dash1,
	Trail_Dash2 = Dash2,
	ByAttackMovementParticleSpeedUp = AtkUp,
	ByAttackMovementParticleDefenseUp = DefUp,
	ByAttackMovementParticleSpeedDown = AtkDown,
	ByAttackMovementParticlePoison = Poison,
	ByAttackMovementParticleSleep = Sleep,
	ByAttackMovementParticleParalysis = Paralysis,
	ByAttackMovementParticleFreeze = Ice,
	ByAttackMovementParticleHeal = StatusRecovery,
	SpecialAttackPoison = PoisonBallHit,
	SpecialAttackConfetti = Cracker,
	SpecialAttackGlitter = Glitter,
	MovementParticleAttack = DamageAttack,
	MovementParticleDef = DamageShield,
	MovementParticleHeal = DamageHeal,
	MovementParticleRegene = DamageRegene,

	/// <summary> 通常不使用コード.</summary>
	Limit = 999,
}
