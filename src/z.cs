namespace TextToSpeech
{
    /// <summary>
    /// A pair serialised with Newtonsoft as {"u": ..., "d": ...}. UpgradeProWindow sends it as the
    /// revoke-licence payload (licence key, device id), the same JSON as ucOffer's anonymous
    /// { u, d }.
    /// </summary>
    public class z<T1, T2>
    {
        public T1 u { get; }
        public T2 d { get; }

        public z(T1 u, T2 d)
        {
            this.u = u;
            this.d = d;
        }
    }
}
