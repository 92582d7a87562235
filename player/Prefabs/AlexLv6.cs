/*
 * Builds the AlexLv6 character with a BodyPart whose four body slots each hold an old sprite and a
 * hidden worn replacement.
 */
using UnityEngine;

public static class AlexLv6
{
    public static GameObject Build()
    {
        var alex = Kit.Character("AlexLv6");
        var part = alex.AddComponent<BodyPart>();
        part.armature = alex.GetComponent<Bone2D.Armature>();
        var slots = Kit.Obj("slots", alex.transform);
        // Slot leaves the old sprite showing and hides the worn one. It writes the worn renderer
        // through ref into the BodyPart field and returns the old sprite's object.
        GameObject Slot(string name, string old, string worn, float y, ref SpriteRenderer wornSr)
        {
            var slot = Kit.Obj(name, slots.transform, 0, y);
            Kit.Sprite(old, slot.transform);
            wornSr = Kit.Sprite(worn, slot.transform);
            wornSr.gameObject.SetActive(false);
            return slot.transform.Find(old).gameObject;
        }
        part.oldHip = Slot("kuku", "kuku", "Hip", -1.5f, ref part.phip);
        part.oldArmL = Slot("arm_L", "arm_L", "armL", 0.2f, ref part.armL);
        part.oldArmR = Slot("arm_R", "arm_R", "armR", 0.2f, ref part.armR);
        part.oldBody = Slot("alex_body", "alex_body2", "Body", 0, ref part.body);
        return alex;
    }
}
