/*
 * Numbers the avatar's limbs and extremities, starting at 1 for LeftArm.
 */
namespace ObneVio.Stages
{
    public enum AvatarParts : int
    {
        LeftArm = 1,
        LeftHand,
        LeftLeg,
        LeftFoot,
        RightArm,
        RightHand,
        RightLeg,
        RightFoot,
    };
}
