/*
 * Floating poison damage number that fades in while rising, holds full opacity until it is high
 * enough, then fades out and stops. SetAnim installs the fade-in and rise actions, and
 * UseAnimation runs them. When alpha reaches 1, m_isDelay makes UseAnimation poll SetDelayTime.
 * Once the move root's Y reaches 150, SetDelayTime swaps in the fade-out via SetEndAnim. Reaching
 * zero alpha calls Stop, which detaches through BattleManager before the base stop. All steps
 * scale by the manager's SlowRate and MasterPlaySpeed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class PoisonDamage : DamageBase {

		private const string CONST_RESOURCES_PATH = "Battle/PoisonDamage";

		private const float CONST_FEADIN_TIME_POISON = 0.35f;
		private const float CONST_FEADOUT_TIME_POISON = 0.25f;
		private const float CONST_MOVE_UP_TIME = 0.35f;
		private const float CONST_MAX_UP_POISON = 150.0f;
		private const float CONST_MAX_UP_POISON_SAFTER = 1.5f;

		private Action AlphaChange;
		private Action MoveUp;

		private bool m_isDelay = false;
		private bool m_isAlphaAnimation = false;
		private bool m_isMoveAnimation = false;


		public override void Stop() { 
				// The manager resets this object's parent before the base class stops it.
				SingletonMonoBehaviour<BattleManager>.Instance.ResetPoisonDamageParent( this );
				base.Stop(); 
		}

		//! ダメージ数値表示オブジェクトの作成.
		public static PoisonDamage CreateObject() {
				// Loads the prefab from Resources, instantiates it, and returns it inactive.
				var path = Resources.Load<PoisonDamage>( CONST_RESOURCES_PATH );
				var damageCount = UnityEngine.Object.Instantiate<PoisonDamage>( path );
				damageCount.transform.SetScale( 1.0f );	// 敵チームはscale=-1(反転)； リセットで修正.
				damageCount.gameObject.SetActive( false );

				return damageCount;
		}

		protected override void UseAnimation(){
			// Alpha runs only until the fade-in completes. Afterwards each call polls
			// SetDelayTime, until the fade-out action resets m_isDelay.
			if(m_isAlphaAnimation && !m_isDelay){
					AlphaChange();
			}else if(m_isDelay){
					SetDelayTime(0.0f, SetEndAnim);
			}

			if(m_isMoveAnimation){
					MoveUp();
			}
		}

		protected override void SetAnim(){
				m_isAlphaAnimation = true;
				m_isMoveAnimation = true;

				AlphaChange = () => {
						// Alpha rises by frame time / 0.35, reaching full in 0.35 s at rate 1;
						// full alpha starts the hold.
						float addAlpha = m_DamageNumberText.color.a + (TimeManager.deltaTime * (1.0f/CONST_FEADIN_TIME_POISON)) * SingletonMonoBehaviour<BattleManager>.Instance.SlowRate * SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed;	
						if( addAlpha >= 1.0f ){
								addAlpha = 1.0f;
								m_isDelay = true;
						}
						SetTextAlpha(addAlpha);
				};
				MoveUp = () => {
						// Each step is the remaining distance to 150 times frame time / 0.35, with
						// a floor of 1.5. At 60 fps and rate 1, Y 0 moves 7.1, and Y 120 would
						// move 1.43, so it moves 1.5.
						float moveVal = (CONST_MAX_UP_POISON - m_ObjMoveRoot.GetPosY() ) * (TimeManager.deltaTime * (1.0f/CONST_MOVE_UP_TIME) ) * SingletonMonoBehaviour<BattleManager>.Instance.SlowRate * SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed;
						if( moveVal <= CONST_MAX_UP_POISON_SAFTER * SingletonMonoBehaviour<BattleManager>.Instance.SlowRate * SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed ){
								moveVal = CONST_MAX_UP_POISON_SAFTER * SingletonMonoBehaviour<BattleManager>.Instance.SlowRate * SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed;
						}
						m_ObjMoveRoot.SetPosY(m_ObjMoveRoot.GetPosY() + moveVal);
				};
		}

		protected override void SetDelayTime(float delay = 0.0f, Action callback = null){
				// The hold is ended by height, not time: the delay argument is not read.
				if(m_ObjMoveRoot.GetPosY() >= CONST_MAX_UP_POISON){
					if( callback != null ){ callback(); }
					m_isDelay = false;
				}
		}

		protected override void SetEndAnim(){
				AlphaChange = () => {
						// Alpha falls by frame time / 0.25. At zero it stops alpha updates and
						// calls Stop.
						float addAlpha = m_DamageNumberText.color.a - (TimeManager.deltaTime * (1.0f/CONST_FEADOUT_TIME_POISON)) * SingletonMonoBehaviour<BattleManager>.Instance.SlowRate * SingletonMonoBehaviour<BattleManager>.Instance.MasterPlaySpeed;	
						if( addAlpha <= 0.0f ){
								addAlpha = 0.0f;
								m_isAlphaAnimation = false;
								Stop();						
						}
						SetTextAlpha(addAlpha);
				};
		}
}
