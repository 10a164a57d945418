namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Marks the editable transfer-object copies of the model objects (the *TO classes), which the
    /// drawing code tells apart from the model objects with "is ITransferObject".
    /// </summary>
    public interface ITransferObject
    {
    }
}
