/// <summary>
/// Step names used by the game scenes; each enum starts at none (value 0), so a default field means
/// no step is chosen.
/// </summary>
public enum cabinetMenuStep
{
    none,
    sticker,
    ccloth,
    cpant
}

public enum ScienceTrainingType
{
    none,
    towel,
    comb,
    spriritbulb,
    tweezer,
    cloth,
    pants
}

public enum ScienceProcessType
{
    none,
    towel,
    comb,
    soab,
    spriker
}

public enum LunchType
{
    none,
    cake,
    hamburger,
    juicer,
    fruit,
    plate,
    table
}
