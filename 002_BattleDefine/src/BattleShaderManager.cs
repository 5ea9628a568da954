/*
 * Swaps a material's shader between a normal shader and its monochrome partner. The pairs come
 * from a serialized list, and shaders are matched by name rather than by reference. SetMonoShader
 * is the entry point. For NORMAL it restores the base shader, either the one the caller passes or
 * one found by reverse lookup from the material's current shader. For MONOCHROME it puts on the
 * partner of the given or current shader. The class also holds two front-fade shaders and the
 * current world shader type for other code to read.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleShaderManager : MonoBehaviour
{
	[System.Serializable]
	class ShaderList
	{
		[SerializeField]
		public Shader m_BaseShader;

		[SerializeField]
		public Shader m_MonoShader;
	}
	[SerializeField]
	private List<ShaderList> m_ShaderList;

    [SerializeField]
    private Shader m_FrontFadeShaderOld;
    public Shader FrontFadeShaderOld { get { return m_FrontFadeShaderOld; } }
    [SerializeField]
    private Shader m_FrontFadeShader;
    public Shader FrontFadeShader { get { return m_FrontFadeShader; } }

    /// <summary>
    /// 現在のシェーダータイプ
    /// </summary>
    public BattleDefine.SHADER_TYPE WorldShaderType { get; set; }

    /// <summary>
    /// 指定シェーダーから対応するモノクロシェーダーを取得
    /// </summary>
    /// <param name="baseShader"></param>
    /// <returns></returns>
    private Shader GetMonoShader( Shader baseShader )
    {
        // Scans the pairs in order and returns the mono shader of the first pair whose base shader
        // has the same name. Returns null when nothing matches, and the caller then leaves the
        // material unchanged.
        for( int i = 0; i < m_ShaderList.Count; ++i )
        {
            if( m_ShaderList[i].m_BaseShader.name != baseShader.name )
                continue;
            return m_ShaderList[i].m_MonoShader;
        }
        return null;
    }


	//引数で渡されたシェーダーからデフォルトシェーダーを探す(モノクロシェーダーの逆引き用)
	private Shader GetDefaultShader(Shader monoShader) 
	{
		// This is the reverse of GetMonoShader: the first pair whose mono shader name matches
		// gives back its base shader, and null means no match.
		for( int i = 0; i < m_ShaderList.Count; ++i )
		{
			if(m_ShaderList[i].m_MonoShader.name != monoShader.name )
				continue;
			return m_ShaderList[i].m_BaseShader;
		}
		return null;
	}

    /// <summary>
    /// マテリアルにシェーダータイプに応じたシェーダーを適応
    /// </summary>
    /// <param name="setMat"></param>
    /// <param name="shaderType"></param>
    public void SetMonoShader( Material setMat, Shader defaultShader, BattleDefine.SHADER_TYPE shaderType , GameObject gameObj = null)
    {
        switch (shaderType)
        {
            case BattleDefine.SHADER_TYPE.NORMAL:
                if(defaultShader != null)
                {
                    setMat.shader = defaultShader;
                }
                else
                {
					// With no default given, the base shader is found from the material's current
					// shader through the battle controller's shader manager instance. If the
					// material already uses a base shader, no pair matches and the material keeps
					// its shader.
					Shader defaultShader2 = SQ_BattleCtrl.Instance.ShaderManager.GetDefaultShader(setMat.shader);

					if(defaultShader2 != null)
					{
						setMat.shader =defaultShader2;
					}
					else
					{
						
					}
                }
                
                break;

            case BattleDefine.SHADER_TYPE.MONOCHROME:
                // Example: called with a null default on a material whose current shader is listed
                // as a base, the current shader is used as the key. The material then switches to
                // that pair's mono shader.
                if (defaultShader == null)
                    defaultShader = setMat.shader;

                Shader monoShader = SQ_BattleCtrl.Instance.ShaderManager.GetMonoShader(defaultShader);
                if (monoShader != null)
                    setMat.shader = monoShader;
                break;
        }
    }
}
