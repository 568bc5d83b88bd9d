/// <summary>
/// The kind of a shop page: a tower, the air strike planes or the rocket help.
/// </summary>
public enum TypeMagazine { Tower, Plane, Rocket }
