// Stand-in for Unity.Mathematics (a Unity package no registry serves): only math.abs, which the game calls.
namespace Unity.Mathematics
{
    public static class math
    {
        public static int abs(int x) => System.Math.Abs(x);
    }
}
