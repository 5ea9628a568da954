/*
 * Collects the materials under a GameObject, or those of given Spine skeletons, and switches them
 * all to one shader type through the battle controller's shader manager. Each material's original
 * shader is kept and handed over with it. Materials are grouped in MaterialList entries: one per
 * skeleton, one per front fade, and a shared entry for loose particle and mesh materials. Init
 * must run before SetShader. A skeleton entry reapplies the current type when the skeleton reports
 * new materials.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BattleEventObjectShader {
    public BattleDefine.SHADER_TYPE ShaderType { get; private set; }
    public GameObject Parent { get; private set; }

    /// <summary>
    /// Keeps materials and their default shaders in matching order, so index i of m_DefaultShaders
    /// belongs to index i of m_Materials.
    /// </summary>
    private class MaterialList {
        private BattleEventObjectShader m_Parent;

        public SkeletonAnimation m_Spine;
        public BattleMapFrontFade m_BattleMapFrontFade;
        public MeshRenderer m_MeshRenderer;

        public List<Material> m_Materials;
        public List<Shader> m_DefaultShaders;
        public void Init(BattleEventObjectShader parent , SkeletonAnimation spine) {
            m_Parent = parent;
            m_Spine = spine;
            m_Materials = new List<Material>();
            m_DefaultShaders = new List<Shader>();
            
            // The renderer's materials are read here, and the shader each one has now is stored as
            // its default.
            m_MeshRenderer = m_Spine.gameObject.GetComponent<MeshRenderer>();
            for(int i = 0 ; i < m_MeshRenderer.materials.Length ; ++i) {
                Material m = m_MeshRenderer.materials[i];
                m_Materials.Add(m);
                m_DefaultShaders.Add(m.shader);
            }
            // Keeps the lists in step when the skeleton swaps its materials.
            m_Spine.OnResetMaterial += ResetMaterial;
        }

        public void Init(BattleEventObjectShader parent, BattleMapFrontFade fade) {
            m_Parent = parent;
            m_BattleMapFrontFade = fade;
            m_Materials = new List<Material>();
            m_DefaultShaders = new List<Shader>();

            Add(new Material[] {
                m_BattleMapFrontFade.Material,
                m_BattleMapFrontFade.MaterialCrossFadeTarget
            });
        }

        public void Init(BattleEventObjectShader parent, Material[] materials) {
            m_Parent = parent;
            m_Materials = new List<Material>();
            m_DefaultShaders = new List<Shader>();
            Add(materials);
        }

        /// <summary>
        /// Null entries and materials already held are skipped, so a material shared by several
        /// renderers gets only one recorded default shader.
        /// </summary>
        public void Add(Material[] materials) {
            for(int j = 0 ; j < materials.Length ; ++j) {
                Material m = materials[j];
                if(m == null) {
                    continue;
                }
                bool  isDouble = false;
                for(int i = 0 ; i < m_Materials.Count ; ++i) {
                    if(m_Materials[i] == m) {
                        isDouble = true;
                        break;
                    }
                }

                if(isDouble) {
                    continue;
                }
                m_Materials.Add(m);
                m_DefaultShaders.Add(m.shader);
            }
        }

        /// <summary>
        /// Replaces materials by position and keeps the stored default shader for existing slots.
        /// Shaders are recorded only for new slots. Then the active type is reapplied unless it is
        /// NONE.
        /// </summary>
        private void ResetMaterial(Material[] mat) {
            for(int i = 0 ; i < mat.Length ; ++i) {
                if(i < m_Materials.Count) {
                    m_Materials[i] = mat[i];
                } else {
                    m_Materials.Add(mat[i]);
                    m_DefaultShaders.Add(mat[i].shader);
                }
            }
            
            if(m_Parent.ShaderType != BattleDefine.SHADER_TYPE.NONE) {
                SetShader(m_Parent.ShaderType);
            }
        }


        public void SetShader(BattleDefine.SHADER_TYPE shaderType) {
            if(m_Spine != null) {
                // For a skeleton, the renderer's current materials are used instead of the stored
                // list, each paired with the default shader at the same index.
                for(int i = 0 ; i < m_MeshRenderer.materials.Length ; ++i) {
                    Material m = m_MeshRenderer.materials[i];
                    SQ_BattleCtrl.Instance.ShaderManager.SetMonoShader(m, m_DefaultShaders[i], shaderType, m_Parent.Parent);
                }
            } else {
                for(int i = 0 ; i < m_Materials.Count ; ++i) {
                    Material m = m_Materials[i];
                    SQ_BattleCtrl.Instance.ShaderManager.SetMonoShader(m, m_DefaultShaders[i], shaderType, m_Parent.Parent);
                }
            }
        }
    }
    private List<MaterialList> m_MaterialList;

    public void Init(GameObject parent) {
        Parent = parent;
        Init();

        // Inactive children are included.
        SkeletonAnimation[] spines = Parent.GetComponentsInChildren<SkeletonAnimation>(true);
        for(int i = 0 ; i < spines.Length ; ++i) {
            // Objects that sit under a character or an effect of their own are skipped here.
            if(CheckMyChild(spines[i].transform) == false) {
                continue;
            }
            AddSpine(spines[i]);
        }
        // Front fades are not checked with CheckMyChild.
        BattleMapFrontFade[] fades = Parent.GetComponentsInChildren<BattleMapFrontFade>(true);
        for(int i = 0 ; i < fades.Length; ++i) {
            AddFrontFade(fades[i]);
        }
        ParticleSystemRenderer[] particles = Parent.GetComponentsInChildren<ParticleSystemRenderer>(true);
        for(int i = 0 ; i < particles.Length ; ++i) {
            if(CheckMyChild(particles[i].transform) == false) {
                continue;
            }
            AddParticle(particles[i]);
        }


        // A mesh renderer on the same GameObject as a skeleton, a front fade, a fade's cross-fade
        // target or a particle renderer is already covered, so it is skipped to avoid a second
        // entry.
        MeshRenderer[] meshs = Parent.GetComponentsInChildren<MeshRenderer>(true);
        for(int i = 0 ; i < meshs.Length ; ++i) {
            if(CheckMyChild(meshs[i].transform) == false) {
                continue;
            }


            bool  isIgnore = false;
            for(int j = 0 ; j < spines.Length ; ++j) {
                if(spines[j].gameObject == meshs[i].gameObject) {
                    isIgnore = true;
                    break;
                }
            }
            if(isIgnore) {
                continue;
            }
            for(int j = 0 ; j < fades.Length ; ++j) {
                if(fades[j].gameObject == meshs[i].gameObject || 
                    (fades[j].CrossFadeTarget != null && fades[j].CrossFadeTarget.gameObject == meshs[i].gameObject)) {
                    isIgnore = true;
                    break;
                }
            }
            if(isIgnore) {
                continue;
            }
            for(int j = 0 ; j < particles.Length; ++j) {
                if(particles[j].gameObject == meshs[i].gameObject) {
                    isIgnore = true;
                    break;
                }
            }
            if(isIgnore) {
                continue;
            }

            AddMesh(meshs[i]);
        }
    }
    public void Init(SkeletonAnimation spine, SkeletonAnimation spine2) {
        Init();
        AddSpine(spine);
        AddSpine(spine2);
    }
    public void Init(SkeletonAnimation spine) {
        Init();
        AddSpine(spine);
    }

    /// <summary>
    /// The list is created only if it is missing, so calling an Init overload again adds to the
    /// entries already there.
    /// </summary>
    public void Init() {
        if(m_MaterialList == null) {
            m_MaterialList = new List<MaterialList>();
        }
    }
    private void AddSpine(SkeletonAnimation spine) {
        if(spine == null) {
            return;
        }
        MaterialList list = new MaterialList();
        list.Init(this, spine);
        m_MaterialList.Add(list);
    }

    private void AddFrontFade(BattleMapFrontFade fade) {
        if(fade == null) {
            return;
        }
        MaterialList list = new MaterialList();
        list.Init(this,fade);
        m_MaterialList.Add(list);
    }

    private void AddParticle(ParticleSystemRenderer particle) {
        if(particle == null){
            return;
        }
        AddMaterials(particle.materials);
    }

    private void AddMesh(MeshRenderer mesh) {
        if(mesh == null) {
            return;
        }
        AddMaterials(mesh.materials);
    }

    /// <summary>
    /// Materials go into the first entry that has no skeleton, and that entry may be one built from
    /// a front fade. A new entry is made only when no such entry exists.
    /// </summary>
    private void AddMaterials(Material[] mats) {
        if(mats == null) {
            return;
        }
        for(int i = 0 ; i < m_MaterialList.Count ; ++i) {
            if(m_MaterialList[i].m_Spine != null) {
                continue;
            }
            m_MaterialList[i].Add(mats);
            return;
        }
        // Spineではない
        MaterialList list = new MaterialList();
        list.Init(this, mats);
        m_MaterialList.Add(list);
    }


    /// <summary>
    /// Walks up from the target, itself included, to Parent, which is not checked. Returns false if
    /// any transform on the way has a character or effect component. A target outside Parent walks
    /// to the root and returns true.
    /// </summary>
    private bool CheckMyChild(Transform target) {
        while(target != Parent.transform && target != null) {
            if(target.gameObject.GetComponent<BattleCharacterBase>() != null
                || target.gameObject.GetComponent<BattleEffectBase>() != null) {
                return false;
            }
            target = target.parent;
        }
        return true;
    }

    /// <summary>
    /// The type is stored first so that a later material reset on a skeleton can reapply it.
    /// </summary>
    public void SetShader(BattleDefine.SHADER_TYPE shaderType) {
        ShaderType = shaderType;
        for(int i = 0 ; i < m_MaterialList.Count ; ++i) {
            m_MaterialList[i].SetShader(ShaderType);
        }
    }
}
