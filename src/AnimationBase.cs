// The root that a crashing car is put under while its flip animation plays.
public class AnimationBase : Singleton<AnimationBase>
{
}
