/*
 * Moves physics for a Spine skeleton onto a hidden clone and copies the result back. Start clones
 * this object, rescales the clone's joint anchors, then strips every joint, rigidbody and collider
 * from the original. It pairs each clone bone that has a Rigidbody with the source bone of the
 * same name. FixedUpdate drives the clone's root with the original's pose and writes each
 * simulated bone's local pose back onto its source bone.
 */
using UnityEngine;

using System.Collections.Generic;

public class SkeletonUtilityKinematicShadow : MonoBehaviour {
	public Transform parent;
	Dictionary<Transform, Transform> shadowTable;

	GameObject shadowRoot;
	public bool hideShadow = true;

	void Start () {
		// The clone includes this component and all children, including joints, rigidbodies and
		// colliders.
		shadowRoot = (GameObject)GameObject.Instantiate(gameObject);

		if(hideShadow)
			shadowRoot.hideFlags = HideFlags.HideInHierarchy;

		if(parent == null)
			shadowRoot.transform.parent = transform.root;
		else
			shadowRoot.transform.parent = parent;

		shadowTable = new Dictionary<Transform, Transform>();

		// Without this the clone's own Start would run and create another shadow.
		Destroy(shadowRoot.GetComponent<SkeletonUtilityKinematicShadow>());

		shadowRoot.transform.position = transform.position;
		shadowRoot.transform.rotation = transform.rotation;

		//Transform local scale so it doesn't use lossyScale 
		//Cache transform.TransformPoint(Vector3.right) and distance
		Vector3 localScaled = transform.TransformPoint(Vector3.right);
		// World length of one local x unit; a uniform scale of 2 gives distance 2.
		float distance = Vector3.Distance(transform.position, localScaled);

		//Set scale to 1,1,1 for easy math
		shadowRoot.transform.localScale = Vector3.one;

		//Multiple connectedAnchor with distance to find localPosition
		Joint[] joints = shadowRoot.GetComponentsInChildren<Joint>();
		foreach(Joint joint in joints) {
			// The clone's scale is reset to 1, so anchors are multiplied by distance to keep the
			// same world spacing.
			joint.connectedAnchor*=distance;
		}

		// From here physics is removed from the original, so only the clone simulates.
		Joint[] oldJoints = GetComponentsInChildren<Joint>();
		foreach(Joint oldJoint in oldJoints) {
			Destroy(oldJoint);
		}

		Rigidbody[] oldRigidbodies = GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody oldRigidbody in oldRigidbodies) {
			Destroy(oldRigidbody);
		}

		Collider[] oldColliders = GetComponentsInChildren<Collider>();
		foreach(Collider oldCollider in oldColliders) {
			Destroy(oldCollider);
		}

		SkeletonUtilityBone[] newBones = shadowRoot.GetComponentsInChildren<SkeletonUtilityBone>();
		SkeletonUtilityBone[] sourceBones = GetComponentsInChildren<SkeletonUtilityBone>();

		foreach(SkeletonUtilityBone sourceBone in sourceBones) {
			// The root bone is skipped; FixedUpdate moves it through the clone's root Rigidbody
			// instead.
			if(sourceBone.gameObject == gameObject) continue;
			foreach(SkeletonUtilityBone newBone in newBones) {
				// Only physics-driven clone bones are mapped; the first name match wins.
				if(newBone.GetComponent<Rigidbody>() == null) continue;
				if(newBone.boneName == sourceBone.boneName) {
					shadowTable.Add(newBone.transform, sourceBone.transform);
					break;
				}
			}
		}

		// Clone bones keep only their physics components after this loop.
		foreach(SkeletonUtilityBone newBone in newBones) {
			Destroy(newBone);
		}
	}

	void FixedUpdate () {
		// The original's root pose drives the clone's root through its Rigidbody each physics
		// step.
		shadowRoot.GetComponent<Rigidbody>().MovePosition(transform.position);
		shadowRoot.GetComponent<Rigidbody>().MoveRotation(transform.rotation);

		foreach(KeyValuePair<Transform, Transform> pair in shadowTable) {
			// Copies each simulated clone bone's local pose back onto its source bone.
			pair.Value.localPosition = pair.Key.localPosition;
			pair.Value.localRotation = pair.Key.localRotation;
		}
	}
}
