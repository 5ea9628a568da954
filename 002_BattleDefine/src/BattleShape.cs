/*
 * Builds a hit-test shape for an attack from a shape code plus a few numbers, folding several code
 * variants into a smaller set of shapes. Both constructors and Init first split the code: values
 * of 10000 or more set IsWSide, and the remainder after dividing by 10000 becomes ShapeType. The
 * three-parameter constructor spreads Param1 to Param3 over offsets, sizes and angles per shape,
 * while Init takes explicit offsets and sizes. Clone rebuilds through the one-argument constructor
 * and then copies the stored fields over.
 */
using UnityEngine;

/// <summary>
/// バトル内の攻撃形状
/// </summary>
public class BattleShape
{
	/// <summary> コンストラクタ </summary>
	public BattleShape(BattleDefine.ATTACK_SHAPE ShapeType_, float Param1 = 0, float Param2 = 0, float Param3 = 0)
	{
		// Example: a code of 10000 plus n gives IsWSide true and ShapeType n; a code below 10000
		// is kept as is with IsWSide false.
		IsWSide	= ((int)ShapeType_ >= 10000);
		ShapeType = (BattleDefine.ATTACK_SHAPE)((int)ShapeType_ % 10000);
	
		switch(ShapeType)
		{
			case BattleDefine.ATTACK_SHAPE.CIRCLE:
			case BattleDefine.ATTACK_SHAPE.TARGET_CIRCLE:
				OffsetX		= Param1;
				Width		= Param2;
				Depth		= Param3;
				// Height is the radius plus 0.4, so a circle with Param2 of 2 gets Height 2.4.
				Height		= 0.4f + Param2;
				AngleRange	= 180;
				break;
			case BattleDefine.ATTACK_SHAPE.TARGET_DOUGHNUT:
				InnerSize	= Param1;
				Width		= Param2;
				Depth		= Param2;
				Height		= 0.4f + Param2;
				AngleRange	= 180;
				break;
			case BattleDefine.ATTACK_SHAPE.FAN:
				Width		= Param2;
				Depth		= Param2;
				Height		= 0.4f + Param2;
				AngleRange	= Param1;
				break;
			case BattleDefine.ATTACK_SHAPE.FRONT_RECT:
			case BattleDefine.ATTACK_SHAPE.TARGET_FRONT_RECT:
				Width		= Param1;
				Height		= 0.4f;
				Depth		= Param2;
				// OffsetX is set to half of Width; with Param1 of 4 the offset is 2.
				OffsetX		= Param1 * 0.5f;
				break;
			case BattleDefine.ATTACK_SHAPE.CENTER_RECT:
			case BattleDefine.ATTACK_SHAPE.CENTER_RECT3D:
			case BattleDefine.ATTACK_SHAPE.CENTER_RECTXZ:
			case BattleDefine.ATTACK_SHAPE.TARGET_CENTER_RECT:
				// The centre variants are turned into FRONT_RECT or TARGET_FRONT_RECT; unlike the
				// front case, the offset comes straight from Param1 and the width from Param2.
				float Height2 = 0.4f;
				if(ShapeType == BattleDefine.ATTACK_SHAPE.CENTER_RECT ||
					ShapeType == BattleDefine.ATTACK_SHAPE.CENTER_RECT3D ||
					ShapeType == BattleDefine.ATTACK_SHAPE.CENTER_RECTXZ)
				{
					// CENTER_RECTXZ gets a height of 100 instead of the 0.4 used by every other
					// variant in this group.
					if (ShapeType == BattleDefine.ATTACK_SHAPE.CENTER_RECTXZ) { Height2 = 100f; }
					ShapeType	= BattleDefine.ATTACK_SHAPE.FRONT_RECT;
				}
				else
				{
					ShapeType	= BattleDefine.ATTACK_SHAPE.TARGET_FRONT_RECT;
				}
				OffsetX		= Param1;
				Width		= Param2;
				Height		= Height2;
				Depth		= Param3;
				break;
			case BattleDefine.ATTACK_SHAPE.DEPTH_CENTER_RECT:
				// DEPTH_CENTER_RECT also becomes FRONT_RECT, but its Param1 shifts the shape along
				// z instead of x.
				OffsetZ		= Param1;
				Width		= Param2;
				Height		= 0.4f;
				Depth		= Param3;
				ShapeType	= BattleDefine.ATTACK_SHAPE.FRONT_RECT;
				break;
			case BattleDefine.ATTACK_SHAPE.YIN_YANG:
				OffsetX     = Param1;
				Height      = 0.4f;
				Width       = Param2;
				break;
		}
	}


	/// <summary>
	/// Overload taking explicit offsets and sizes; all of the work is in Init.
	/// </summary>
	public BattleShape(BattleDefine.ATTACK_SHAPE ShapeType, float x, float y, float z, float width, float height, float depth )
	{
		Init( ShapeType, x, y, z, width, height, depth );
	}
//==============================================================
// constant function
//==============================================================
	/// <summary>この攻撃が指定されたサイド（0or1）を攻撃できるか </summary>
	public bool IsWSide { get; set; }
	/// <summary>この当たり判定の形状タイプ </summary>
	public BattleDefine.ATTACK_SHAPE ShapeType { get; set; }

	/// <summary>この当たり判定のオフセット座標 </summary>
	public Vector3 OffsetPos { get { return new Vector3(OffsetX,OffsetY,OffsetZ); } }
	/// <summary>この当たり判定（親の座標系）に対するオフセットx </summary>
	public float OffsetX{ get; set; }
	/// <summary>この当たり判定（親の座標系）に対するオフセットy </summary>
	public float OffsetY{ get; set; }
	/// <summary>この当たり判定（親の座標系）に対するオフセットz </summary>
	public float OffsetZ{ get; set; }
	/// <summary>この当たり判定の幅（x） </summary>
	public float Width{ get; set; }
	/// <summary>この当たり判定の奥／手前（zy） </summary>
	public float Depth{ get; set; }
	/// <summary>この当たり判定の高さ（y） </summary>
	public float Height{ get; set; }
	/// <summary>扇形の角度 </summary>
	public float AngleRange { get; set; }
	/// <summary>扇形の角度のオリジナル</summary>
	public float DefaultAngleRange { get; set; }
	/// <summary>扇形とかの回転のオフセット</summary>
	public float AngleOffset { get; set; }
	/// <summary> ドーナツ型判定の内径 </summary>
	public float InnerSize { get; set; }

	/// <summary> デバッグ表示用。円の半径 </summary>
	public float Size { get { return Width; } }
	/// <summary> デバッグ表示用。奥行 </summary>
	public float SizeZ { get { return Depth; } }

	// 判定形状パラメータ
	public void Init(BattleDefine.ATTACK_SHAPE ShapeType_, float x = 0f, float y = 0f, float z = 0f, float width = 0f, float height = 0f, float depth = 0f)
	{
		// Offsets are taken from x, y and z for every shape; only the shapes listed in the switch
		// below also get their size fields set here, while any other shape keeps the sizes the
		// object already had.
		IsWSide		= ((int)ShapeType_ >= 10000);
		ShapeType	= (BattleDefine.ATTACK_SHAPE)((int)ShapeType_ % 10000);
		OffsetX		= x;
		OffsetY		= y;
		OffsetZ		= z;
		//--------------------------------------------
		// WidthをRadiusとして取り扱うのは円判定のみ
		//--------------------------------------------
		switch (ShapeType)
		{
			case BattleDefine.ATTACK_SHAPE.TARGET_DOUGHNUT:
			{
				InnerSize = width;
				Width = width;
				Depth = depth;
				Height = height;
				AngleRange = 180;
				break;
			}
			case BattleDefine.ATTACK_SHAPE.FAN_INPUT_AGNLE3D:
			{
				// For this shape the width argument carries the angle, and depth serves as both
				// Width and Depth.
				Width = depth;
				Height = height;
				Depth = depth;
				AngleRange = width;
				break;
			}
			// CENTER_RECT3D and CENTER_CIRCLE3D are stored as FRONT_RECT and CIRCLE, so code that
			// later reads ShapeType sees only the converted type.
			case BattleDefine.ATTACK_SHAPE.CENTER_RECT3D:
			{
				ShapeType = BattleDefine.ATTACK_SHAPE.FRONT_RECT;
				Width = width;
				Height = height;
				Depth = depth;
				break;
			}
			case BattleDefine.ATTACK_SHAPE.CENTER_CIRCLE3D:
			{
				ShapeType = BattleDefine.ATTACK_SHAPE.CIRCLE;
				Width = width;
				Height = height;
				Depth = depth;
				AngleRange = 180;
				break;
			}
			case BattleDefine.ATTACK_SHAPE.LINE_TO_MOVE_3D:
			{
				Width = width;
				Height = height;
				Depth = depth;
				AngleRange = 180;
				break;
			}
			default:
			{
				break;
			}
		}
	}

	/// <summary>
	/// cloneします
	/// </summary>
	public BattleShape Clone
	{
		get
		{
			// The one-argument constructor runs its switch with zero parameters; every field that
			// switch may set is overwritten just below. ShapeType is already reduced below 10000,
			// so IsWSide has to be copied explicitly.
			BattleShape Ret = new BattleShape( ShapeType );
			Ret.IsWSide = IsWSide;
			Ret.OffsetX = OffsetX;
			Ret.OffsetY = OffsetY;
			Ret.OffsetZ = OffsetZ;
			Ret.Width = Width;
			Ret.Depth = Depth;
			Ret.Height = Height;
			Ret.AngleRange = AngleRange;
			Ret.AngleOffset = AngleOffset;
			Ret.InnerSize = InnerSize;
			return Ret;
		}
	}
}
