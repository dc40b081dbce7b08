namespace s4dtg
{
    /// <summary>
    /// Where a text or image stands against its anchor point (022 calls it ephm): the nine corners,
    /// edge middles and centre of its box, from the first row to the last.
    /// </summary>
    public enum LabelPosition
    {
        ncora,
        cnctr,
        ncrte,
        ncenr,
        clctr,
        cenrt,
        csest,
        cctop,
        csewt,
    }
}
