namespace s4dtg
{
    /// <summary>
    /// A key as a 2-D view reports it (022's KeyCodeMap calls it ephn, 020 ChildNode).
    /// </summary>
    public enum KeyCode
    {
        D0, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alt,
        Control,
        Shift,
        Space,
    }
}
