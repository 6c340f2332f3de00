/*
 * How the cannon's bullets fly: straight, spread out, or following a ball.
 */
public enum BulletType
{
    Normal,
    Scattering,
    Follow,
}
