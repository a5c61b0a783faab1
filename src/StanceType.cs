/// <summary>
/// Upper, Middle and Lower have the int values 0, 1 and 2.
/// </summary>
public enum StanceType { Upper, Middle, Lower };
