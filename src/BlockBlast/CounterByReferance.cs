namespace BlockBlast {
    /// <summary>
    /// A count shared by reference: every pending animation or effect of a move raises it and lowers
    /// it when done, so the move waits until it is back at 0.
    /// </summary>
    public class CounterByReferance {
        public int counter;
    }
}
