/*
 * Sets up hit zones on a character rig. CreateBodyParts searches the bone hierarchy by name and,
 * for each of ten bones, either adds a trigger collider and a BodyPart component on the BodyPart
 * layer, or reuses a BodyPart already there. Each part is stored in a fixed slot of bodyParts.
 * Init then hands the character to every stored part. Because existing parts are reused,
 * CreateBodyParts can run again without adding duplicate colliders.
 */
using UnityEngine;
using Battle_Royale;

namespace Assets.Battle_Royale.Scripts.Player
{
    public class ModelController : MonoBehaviour
    {
        public BodyPart[] bodyParts;

        /// <summary>
        /// Expects bodyParts to be fully populated, as CreateBodyParts leaves it when every bone is
        /// found.
        /// </summary>
        public void Init(Character character)
        {
            foreach (var bodyPart in bodyParts)
            {
                bodyPart.Init(character);
            }
        }

        public void CreateBodyParts()
        {
            // Ten slots with fixed meanings: 0 hips as Body, 1 head, 2 to 5 shoulders and elbows
            // as Hand, 6 to 9 upper and lower legs as Leg. The array is replaced, so earlier
            // contents are dropped and any bone not found leaves its slot null.
            bodyParts = new BodyPart[10];
            var hips = FindChild(transform, "Hips");
            if (hips == null)
            {
                Debug.LogError("NO hips!!");
            }
            else
            {
                if (hips.GetComponent<BodyPart>() == null)
                {
                    var col = hips.gameObject.AddComponent<BoxCollider>();
                    col.isTrigger = true;
                    // Center and size are in the hips bone's local space, so they follow that
                    // bone's transform and scale.
                    col.center = new Vector3(-28, 3.1f, 0f);
                    col.size = new Vector3(60, 35, 40);
                    // The collider is added before AddBodyPart, so the BodyPart component goes
                    // onto an object that already has its trigger.
                    AddBodyPart(hips, 0, BodyPartType.Body);
                }
                else
                {
                    bodyParts[0] = hips.GetComponent<BodyPart>();
                }
            }
            
            var head = FindChild(transform, "Head");
            if (head != null)
            {
                if (head.GetComponent<BodyPart>() == null)
                {
                    var col = head.gameObject.AddComponent<SphereCollider>();
                    col.isTrigger = true;
                    col.center = new Vector3(0, 9.3f, 0f);
                    col.radius = 20;
                    AddBodyPart(head, 1, BodyPartType.Head);
                }
                else
                {
                    bodyParts[1] = head.GetComponent<BodyPart>();
                }
            }
            else
            {
                Debug.LogError("NO head!!");
            }

            // Direction 0 lays each capsule along its bone's local X axis. Paired left and right
            // bones use x offsets of equal size and opposite sign.
            AddCapsuleBodyPart(2, "Shoulder_L", BodyPartType.Hand, new Vector3(-14.3f, 0, 0), 10, 50, 0);
            AddCapsuleBodyPart(3, "Shoulder_R", BodyPartType.Hand, new Vector3(14.3f, 0, 0), 10, 50, 0);

            AddCapsuleBodyPart(4, "Elbow_L", BodyPartType.Hand, new Vector3(-15.4f, 0, 0), 10, 40, 0);
            AddCapsuleBodyPart(5, "Elbow_R", BodyPartType.Hand, new Vector3(15.4f, 0, 0), 10, 40, 0);

            AddCapsuleBodyPart(6, "UpperLeg_L", BodyPartType.Leg, new Vector3(13.52f, 0, 0), 13, 60, 0);
            AddCapsuleBodyPart(7, "UpperLeg_R", BodyPartType.Leg, new Vector3(-13.52f, 0, 0), 13, 60, 0);

            AddCapsuleBodyPart(8, "LowerLeg_L", BodyPartType.Leg, new Vector3(20.8f, 0, 0), 13, 50, 0);
            AddCapsuleBodyPart(9, "LowerLeg_R", BodyPartType.Leg, new Vector3(-20.8f, 0, 0), 13, 50, 0);
        }

        /// <summary>
        /// Depth-first search: each child is tested, then its subtree, before the next sibling, so
        /// the first match in that order wins when names repeat. The starting transform itself is
        /// never tested.
        /// </summary>
        private GameObject FindChild(Transform parent, string name)
        {
            foreach (Transform child in parent)
            {
                if (child.name == name)
                {
                    return child.gameObject;
                }
                if (child.childCount > 0)
                {
                    GameObject ret = FindChild(child, name);
                    if (ret != null)
                    {
                        return ret;
                    }
                }
            }
            return null;
        }

        private void AddBodyPart(GameObject go, int i, BodyPartType type)
        {
            go.layer = LayerMask.NameToLayer("BodyPart");
            BodyPart bodyPart = go.AddComponent<BodyPart>();
            bodyPart.SetBodyPart(type);
            bodyParts[i] = bodyPart;
        }

        /// <summary>
        /// Follows the same find-or-create flow as the hips and head, but with a trigger capsule.
        /// The int radius and height are converted to float when assigned.
        /// </summary>
        private void AddCapsuleBodyPart(int i, string boneName, BodyPartType type, Vector3 center, int radius, int height, int direction)
        {
            var bone = FindChild(transform, boneName);
            if (bone != null)
            {
                if (bone.GetComponent<BodyPart>() == null)
                {
                    var col = bone.gameObject.AddComponent<CapsuleCollider>();
                    col.isTrigger = true;
                    col.center = center;
                    col.radius = radius;
                    col.height = height;
                    col.direction = direction;
                    AddBodyPart(bone, i, type);
                }
                else
                {
                    // A bone that already has a BodyPart keeps its existing collider and type.
                    // Only the slot is filled.
                    bodyParts[i] = bone.GetComponent<BodyPart>();
                }
            }
            else
            {
                // A missing bone is logged and its slot stays null, and the remaining bones are
                // still processed.
                Debug.LogError("NO " + boneName + "!!");
            }
        }
    }
}
