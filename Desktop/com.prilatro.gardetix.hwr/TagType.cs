namespace com.prilatro.gardetix.hwr
{
    /// <summary>
    /// Tag type.
    /// </summary>
    /// <see cref="TagList.Iterator.Type" />
    public enum TagType
    {
        /// <summary>
        /// Text line.
        /// </summary>
        TEXT_LINE = 0,
        /// <summary>
        /// Text block (group of text lines).
        /// </summary>
        TEXT_BLOCK = 1,
        /// <summary>
        /// Correction block (inserted or erased text block).
        /// </summary>
        CORRECTION_BLOCK = 2,
        /// <summary>
        /// Erasure (not text erased).
        /// </summary>
        ERASURE = 3,
        /// <summary>
        /// Erased text.
        /// </summary>
        ERASED_TEXT = 4,
        /// <summary>
        /// Strikethrough block.
        /// </summary>
        STRIKETHROUGH = 5,
        /// <summary>
        /// Double strikethrough block.
        /// </summary>
        DOUBLE_STRIKETHROUGH = 6,
        /// <summary>
        /// Cross-out block.
        /// </summary>
        CROSS_OUT = 7,
        /// <summary>
        /// Scratch-out block.
        /// </summary>
        SCRATCH_OUT = 8,
        /// <summary>
        /// Inserted text.
        /// </summary>
        INSERTED_TEXT = 9,
        /// <summary>
        /// Missing pen lift.
        /// </summary>
        MISSING_PEN_LIFT = 10,
        /// <summary>
        /// Emphasized character.
        /// </summary>
        EMPHASIZED_CHARACTER = 11,
    }
}
