/*
 * Resolves a character's per-frame body overlap with other characters and keeps it inside the
 * map's move area, above the ground plane and outside wall objects. State moves through a fixed
 * sequence. StartParentUpdate saves and clears the parent's wall flags. StartCollision zeroes the
 * accumulators. SetCollision runs once per character pair and writes into both colliders' private
 * sums. EndCollision applies the averaged push and then clamps the path against walls. Wall
 * contacts set the parent's side flags and fill HitWalls. They also record a block-box gimmick,
 * which StartParentUpdate copies into the parent's Old* fields at the start of the next frame.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * キャラ同士の体当たり判定
 */
public class BattleBodyCollider {

	#region member variable
	private BattleCharacterBase m_Parent;
	/// <summary>
	/// Push accumulated from every overlapping character this frame, already scaled by weight and
	/// overlap depth. SetCollision adds onto it, so a frame without StartCollision would stack onto
	/// the previous frame's sum.
	/// </summary>
	private Vector3 m_CollisionSum = Vector3.zero;
	/// <summary>
	/// Number of contributions added to m_CollisionHitNum's sum. EndCollision divides by it to
	/// average the pushes, and IsBodyHit tests it.
	/// </summary>
	private int m_CollisionHitNum;
	/// <summary>
	/// Product of the adhesion values of overlapping characters from other regions. It starts at 1,
	/// so a frame with no such contact leaves it neutral.
	/// </summary>
	private float m_AdhesionSum = 1f;
	private float m_BodySize;
	private float m_BodyWeight;
	private float m_BodyAdhesion;
	/// <summary>
	/// Walls touched this frame. Every substep of UpdateWallHit appends again, so the same wall can
	/// appear more than once before StartParentUpdate clears the list.
	/// </summary>
	private List<BattleWallCollision> m_HitWalls;
    /// <summary>
    /// Block-box contact and its owner's position found this frame. StartParentUpdate moves them to
    /// the parent's Old fields, then resets them.
    /// </summary>
    private bool m_IsBlockBox;
    private Vector3 m_BlockBoxPosition;
	#endregion

	#region public method

	public BattleBodyCollider(BattleCharacterBase parent, float bodySize, float bodyWeight, float bodyAdhesion) {
		m_Parent = parent;
		BodySize = bodySize;
        // Keeps the construction-time size, because BodySize has a public setter and may change
        // later.
        DefaultBodySize = bodySize;
		m_BodyWeight = bodyWeight;
		m_BodyAdhesion = bodyAdhesion;
		m_HitWalls = new List<BattleWallCollision>();
        m_IsBlockBox = false;
        m_BlockBoxPosition = Vector3.zero;
	}

	/**
	 * 接着度累計取得
	 */
	public float AdhesionSum {
		get { return m_AdhesionSum;	}
	}

	/**
	 * body size
	 */
	public float BodySize {
		get;
		set;
	}
    public float DefaultBodySize {
        get;
        private set;
    }

	/**
	 * 接着度取得
	 */
	public float BodyAdhesion {
		get { return m_BodyAdhesion; }
	}

	/// <summary>
	/// Returns the live list rather than a copy, so callers see it emptied at the next
	/// StartParentUpdate.
	/// </summary>
	public List<BattleWallCollision> HitWalls { get { return m_HitWalls; } }

	/**
	 * 体の重さ取得
	 */
	public float BodyWeight {
		get {
			if( m_Parent.BattleMotionData != null ) {
				if( m_Parent.BattleMotionData.Invalid == BattleDefine.INVALID_TYPE.FRONT_GUARD ||
				    m_Parent.BattleMotionData.Invalid == BattleDefine.INVALID_TYPE.MUSASHI_GUARD ) {
					// Guard motions scale the weight by 10/6; for example, a weight of 6 becomes
					// 10. The parent then pushes others harder in SetCollision.
					return m_BodyWeight * 10 / 6;
				}
			}
			return m_BodyWeight;
		}
	}

	/**
	 * 当たり判定取得
	 */
	public bool IsBodyHit {
		get { return m_CollisionHitNum > 0; }
	}

	/**
	 * キャラクターの当たり判定を許可するか
	 */
	public bool CharaCollisionEnableSelf {
		get {
			if( m_Parent.GameDeltaTime <= 0 ) {	// ゲームスピードが止まっている状態の時は当たり判定を有効無効どちらの更新もしない
				return false;
			}
            
            if (m_Parent.IsCutIn) {
                return false;
            }

            // SetCollision checks this on the other character. A character in any of these states,
            // or one without a collider, is neither pushed nor pushes.
            if ( m_Parent.IsAir || m_Parent.IsHitStop || m_Parent.IsDead || m_Parent.IsDownMotion ||
				m_Parent.IsCharaThrough || m_Parent.BodyCollider == null ) {
				return false;
			}
			return true;
		}
	}

	/**
	 * 親の更新準備
	 */
	public void StartParentUpdate() {
		// The current flags are saved into the Old* fields before clearing. The wall checks only
		// OR fresh results in, so without this reset a contact flag would never turn off.
		m_Parent.OldIsGround = !m_Parent.IsAir;
		m_Parent.IsOldRightWall = m_Parent.IsRightWall;
		m_Parent.IsOldLeftWall = m_Parent.IsLeftWall;
		m_Parent.IsOldCaughtWall = m_Parent.IsCaughtWall;
		m_Parent.IsOldTopWall = m_Parent.IsTopWall;
		m_Parent.IsOldBottomWall = m_Parent.IsBottomWall;
		m_Parent.IsRightWall = false;
		m_Parent.IsLeftWall = false;
		m_Parent.IsCaughtWall = false;
		m_Parent.IsTopWall = false;
		m_Parent.IsBottomWall = false;

        m_Parent.OldIsBlockBox = m_IsBlockBox;
        m_Parent.OldBlockBoxPosition = m_BlockBoxPosition;
        m_HitWalls.Clear();
        m_IsBlockBox = false;
        m_BlockBoxPosition = Vector3.zero;
    }

	/**
	 * 当たり判定開始
	 */
	public void StartCollision() {
		m_CollisionSum = Vector3.zero;
		m_CollisionHitNum = 0;
		// 1 is the multiplicative identity, so later adhesion products start clean.
		m_AdhesionSum = 1;
	}

	/**
	 * 衝突度設定
	 */
	public void SetCollision(BattleCharacterBase enemy) {
		if( enemy.BodyCollider == null || !enemy.BodyCollider.CharaCollisionEnableSelf ) {
			return;
		}

		// dif points from the enemy to this character. This character is pushed along +dif and the
		// enemy along -dif.
		Vector3 dif = m_Parent.transform.position - enemy.transform.position;
		float len = dif.magnitude;

		if( len < BodySize + enemy.BodyCollider.BodySize ) {
			// When the enemy is level with or ahead of this character in its move direction, dif.x
			// is shifted backward by the combined size. With MoveSign 1, dif (0,0,0.1) and sizes
			// 0.5+0.5, dif.x becomes -1, so the push is mostly along -x. len was taken before the
			// shift, so the overlap values still use the true distance.
			if( dif.x * m_Parent.MoveSign <= 0 ) {
				dif.x += -(BodySize+enemy.BodyCollider.BodySize) * m_Parent.MoveSign;
			}

			// 当たっていない部分を補正
			float correct = BodySize + enemy.BodyCollider.BodySize - len;

			// 互いの重さの関係で決定
			bool isHeavy = m_Parent.Buff != null && m_Parent.Buff.IsBuff( BattleDefine.BUFF_ID.HEAVY_COLLISION );
			bool isOtherHeavy = enemy.Buff != null && enemy.Buff.IsBuff( BattleDefine.BUFF_ID.HEAVY_COLLISION );
			// With sizes 0.5+0.5 and len 0.6 the overlap is 0.4. With no heavy side, each
			// character's cap is 0.2. If one side has HEAVY_COLLISION, that side is skipped below
			// and the other gets the full 0.4 cap.
			float colTotal = BodySize + enemy.BodyCollider.BodySize - len;
			if( !isHeavy && !isOtherHeavy ) {	// 重い状態が含まれてない場合は半分
				colTotal = colTotal / 2;
			}

			// 自分
			if( !isHeavy ) {
				float otherWeight = enemy.BodyCollider.BodyWeight * correct;
				// The push is the other's weight times the overlap, capped at
				// colTotal/GameDeltTime. EndCollision multiplies by delta time again, so a single
				// contact moves at most colTotal per frame. For example, weight 3 and overlap 0.4
				// give 1.2; at dt 0.02 that is 0.024 per frame, under the cap of 0.2.
				otherWeight = Mathf.Min( otherWeight, colTotal / SQ_BattleCtrl.Instance.GameDeltTime );
				m_CollisionSum += dif.normalized * otherWeight;
				++m_CollisionHitNum;

				// Adhesion compounds only between characters of different regions.
				if( m_Parent.Region != enemy.Region ) {
					m_AdhesionSum *= enemy.BodyCollider.m_BodyAdhesion;
				}
			}

			// 相手
			if( !isOtherHeavy ) {
				float myWeight = BodyWeight * correct;
				myWeight = Mathf.Min( myWeight, colTotal / SQ_BattleCtrl.Instance.GameDeltTime );
				// The enemy's accumulators are written directly, so one call per pair pushes both
				// characters; visiting the pair in both orders would double the push.
				enemy.BodyCollider.m_CollisionSum -= dif.normalized * myWeight;
				++enemy.BodyCollider.m_CollisionHitNum;

				if( m_Parent.Region != enemy.Region ) {
					enemy.BodyCollider.m_AdhesionSum *= m_BodyAdhesion;
				}
			}
		}
	}

	/**
	 * 親の当たり判定処理
	 */
	public void EndCollision() {
		Vector3 oldPos = m_Parent.transform.position;

		// キャラ同士の押し出し取得
		m_CollisionSum.y = 0;	// height direction
		if( m_CollisionHitNum > 0 ) {
			// Dividing by hits/dt averages the contacts and converts them to a per-frame step. For
			// example, a sum of (1.2,0,0) from 2 hits at dt 0.02 gives (0.012,0,0).
			Vector3 diff = m_CollisionSum / (m_CollisionHitNum / SQ_BattleCtrl.Instance.GameDeltTime); // frame -> second
			m_Parent.SetPos( m_Parent.transform.position + diff, diff );
		}

		// 壁判定
		Vector3 updatedPos;
		// The sweep starts from the position before the push, so the push itself cannot carry the
		// body through a wall.
		bool isHit = UpdateWallHit( oldPos, m_Parent.transform.position, out updatedPos, false );
		if( !isHit ) {
			m_Parent.SetPos( updatedPos, Vector3.zero );	// 速度は変化しない
		} else {
			// On a hit, the correction made by the clamp is passed along with the new position.
			m_Parent.SetPos( updatedPos, updatedPos - m_Parent.transform.position );
		}
	}

	/**
	 * 壁判定
	 */
    public bool UpdateWallHit(Vector3 oldPos, Vector3 pos, out Vector3 updatedPos, bool isSelfMove) {
		bool hitFlag = false;

		// 判定更新
		Vector3 result = oldPos;
		Vector3 diff = pos - oldPos;
		// Splits the move so that no substep exceeds BodySize, with a floor of 0.25. For example,
		// a move of 1.1 with size 0.5 gives 3 steps of about 0.367.
		int index = (int)(diff.magnitude / Mathf.Max( BodySize, 0.25f )) + 1;	// bodySizeを超えないように判定を分割(体感0.25）
		for( int i=0; i < index; ++i ) {
			Vector3 updated = result + diff/index;
			// Each substep starts from the previous clamped result, so once a step is blocked the
			// remaining steps cannot cross the wall.
			hitFlag |= UpdateWallHit( updated, out result );
		}
		updatedPos = result;

		// 壁をすり抜けたかを判定
		if( hitFlag && isSelfMove ) {
            float deltaTime = SQ_BattleCtrl.Instance.GameDeltTime;
			float moveDist = new Vector3( diff.x, 0, diff.z ).sqrMagnitude;
			float hitTotalDist = new Vector3( updatedPos.x - oldPos.x, 0, updatedPos.z - oldPos.z ).sqrMagnitude;
			// The first test means horizontal speed is above 1 unit per second. The second means
			// the body covered less than half the intended distance. For example, an intended 0.1
			// at dt 0.02 is speed 5, and an actual move of 0.04 gives 0.0016 < 0.0025, so the body
			// is marked caught.
			if( moveDist / (deltaTime*deltaTime) > 1 && hitTotalDist < moveDist / 4.0f ) {	// 大きく移動できなかった通常速度以上のもの場合はすり抜けしたくないので
				m_Parent.IsCaughtWall = true;
			}
		}

		return hitFlag;
	}

	/*
	 * ワールド座標から見た壁判定
	 */
	private bool UpdateWallHit(Vector3 localPos, out Vector3 updatedPos) {
		bool _hitFlag = false;
		updatedPos = localPos;

		// 外壁判定
		bool _noCheckWall = m_Parent.IsOuterWallThrough;
		bool _judgeBodySize = m_Parent.IsOuterWallHitWithBodySize;

		//壁すり抜け判定
		bool _isThrough = m_Parent.IsWallThrough;
		bool _isGroundThrough = m_Parent.IsGroundThrough;

		// With all three pass-through states active, every check is skipped and the old side flags
		// are cleared.
		if( _noCheckWall && _isThrough && _isGroundThrough) {
			m_Parent.IsOldRightWall = false;
			m_Parent.IsOldLeftWall = false;
			m_Parent.IsOldTopWall = false;
			m_Parent.IsOldBottomWall = false;
			return false;
        }

		// In the Rect, x holds world x and y holds world z.
		Rect area = SQ_BattleCtrl.Instance.Map.MoveArea;

		if( !_noCheckWall ) {

			float size = 0;
			if( _judgeBodySize ) {	// bodySizeの半分も計算に入れる
				size = BodySize;
			}

			// The flags are ORed, so contacts from earlier substeps in the same frame remain set.
			m_Parent.IsRightWall |= updatedPos.x+size > area.xMax;
			m_Parent.IsLeftWall |= updatedPos.x-size < area.xMin;
			m_Parent.IsTopWall |= updatedPos.z + size > area.yMax;
			m_Parent.IsBottomWall |= updatedPos.z - size < area.yMin;

			if( updatedPos.x-size < area.xMin || area.xMax < updatedPos.x+size ) {
				updatedPos.x = Mathf.Clamp( updatedPos.x, area.xMin+size, area.xMax-size );
				_hitFlag = true;
			}
			if( updatedPos.z-size < area.yMin || area.yMax < updatedPos.z+size ) {
				updatedPos.z = Mathf.Clamp( updatedPos.z, area.yMin+size, area.yMax-size );
				_hitFlag = true;
			}
		}

		// 地面判定
		if( !_isGroundThrough && updatedPos.y < 0 ) {
			updatedPos.y = 0;
			_hitFlag = true;
		}

		// wall判定
		if( !_isThrough ) {
			for( int i=0; i < SQ_BattleCtrl.Instance.Map.Walls.Count; ++i ) {
				BattleWallCollision wall = SQ_BattleCtrl.Instance.Map.Walls[i];
				Vector3 dif = updatedPos - wall.transform.position;

				switch( wall.WallShape ) {
				case BattleWallCollision.BODY_SHAPE.CIRCLE:
					// Circle walls are tested on the horizontal plane only, with WallSize.x as the
					// radius.
					dif.y = 0;
					float len = dif.magnitude;
					if( len < BodySize + wall.WallSize.x ) {
						// When the combined reach crosses an outer wall, the push component toward
						// that wall is removed, so the body is not pushed out of the move area.
						if( wall.transform.position.x - (BodySize + wall.WallSize.x) <= area.xMin ) {
							dif.x = Mathf.Max( dif.x, 0 );	// 左外壁にめり込んでいるので、マイナスもだめ
						}
						if( wall.transform.position.x + (BodySize + wall.WallSize.x) >= area.xMax ) {
							dif.x = Mathf.Min( dif.x, 0 );
						}
						if( wall.transform.position.z - (BodySize + wall.WallSize.z) <= area.yMin ) {
							dif.z = Mathf.Max( dif.z, 0 );
						}
						if( wall.transform.position.z + (BodySize + wall.WallSize.z) >= area.yMax ) {
							dif.z = Mathf.Min( dif.z, 0 );
						}

						Vector3 newOffset = dif.normalized;
						// The body is placed exactly touching the circle, along the direction from
						// its center.
						Vector3 wallToTarget = wall.transform.position + newOffset * (BodySize + wall.WallSize.x);
						updatedPos.x = wallToTarget.x;
						updatedPos.z = wallToTarget.z;
						_hitFlag = true;

						// 接触したwall登録
						m_HitWalls.Add( wall );

	                    // BLOCK BOX
				        if( wall.Parent != null && wall.Parent.Buff != null ) {
					        bool isBlockBox = wall.Parent.Buff.IsBuff(BattleDefine.BUFF_ID.IS_GIMMICK_BLOCK_BOX);
					        if( isBlockBox ) {
                                m_IsBlockBox = true;
                                m_BlockBoxPosition = wall.Parent.transform.position;
					        }
				        }
					}
					break;
				case BattleWallCollision.BODY_SHAPE.RECT:
					if( Mathf.Abs( dif.x ) < wall.WallSize.x + BodySize ) {
						if( Mathf.Abs( dif.z ) < wall.WallSize.z + BodySize ) {

							// right, left, top and bottom are the distances needed to leave the
							// box through each side. right moves the body to the wall's -x side,
							// which is why that case sets IsRightWall.
							float right = wall.WallSize.x + BodySize + dif.x;
							// 他の壁にめり込んでいる時は無効
							if( wall.transform.position.x - (BodySize + wall.WallSize.x) <= area.xMin ) {
								// A side whose exit would cross an outer wall gets the large
								// value, so it wins only when every other side is at least as
								// large.
								right = 999;
							}
							
							float left = wall.WallSize.x + BodySize - dif.x;
							if( wall.transform.position.x + (BodySize + wall.WallSize.x) >= area.xMax ) {
								left = 999;
							}
							
							float top = wall.WallSize.z + BodySize + dif.z;
							if( wall.transform.position.z - (BodySize + wall.WallSize.z) <= area.yMin ) {
								top = 999;
							}
							
							float bottom = wall.WallSize.z + BodySize - dif.z;
							if( wall.transform.position.z + (BodySize + wall.WallSize.z) >= area.yMax ) {
								bottom = 999;
							}

							// The smallest distance picks the exit, and ties fall to later
							// branches. For example, right 0.3, left 0.9, top 0.5 and bottom 0.7
							// move the body to the wall's -x side.
							if( right < left && right < top && right < bottom ) {
								updatedPos.x = wall.transform.position.x - (BodySize + wall.WallSize.x);
								m_Parent.IsRightWall = true;
							} else if( left < top && left < bottom ) {
								updatedPos.x = wall.transform.position.x + (BodySize + wall.WallSize.x);
								m_Parent.IsLeftWall = true;
							} else if( top < bottom ) {
								updatedPos.z = wall.transform.position.z - (BodySize + wall.WallSize.z);
								m_Parent.IsTopWall = true;
							} else {
								updatedPos.z = wall.transform.position.z + (BodySize + wall.WallSize.z);
								m_Parent.IsBottomWall = true;
							}
							_hitFlag = true;

							// 接触したwall登録
							m_HitWalls.Add( wall );
                    
						    // BLOCK BOX
					        if( wall.Parent != null && wall.Parent.Buff != null ) {
						        bool isBlockBox = wall.Parent.Buff.IsBuff(BattleDefine.BUFF_ID.IS_GIMMICK_BLOCK_BOX);
						        if( isBlockBox ) {
                                    m_IsBlockBox = true;
                                    m_BlockBoxPosition = wall.Parent.transform.position;
						        }
					        }
						}
					}
					break;
				}
				
			}
		}

		return _hitFlag;
	}

	#endregion	// [end] public method

}
