/// <summary>
/// How a species behaves towards others: Aggressive chases them, Oportunistic flees the aggressive.
/// </summary>
public enum OrganismType
{
    Aggressive,
    Oportunistic
}
