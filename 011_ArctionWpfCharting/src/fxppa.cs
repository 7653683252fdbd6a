/// <summary>
/// Represents a named object whose values are kept as boxed entries in the inherited keyed store
/// hbkkf. Each property reads and writes hbkkf under a key returned by fxpqt.yfrbm, casting on read
/// and boxing on write. One property instead forwards to the text of the first item in hbkke.
/// Another wraps this object in a new fxpnu on read and passes itself to the given fxpnu on write.
/// </summary>
internal class fxppa : fxpne, fxpna
{
    public fxppa()
    {
    }

    public fxppa(string name)
    {
        ncpgg = name;
    }

    public fxppa(string name, float x, float y)
    {
        ncpgg = name;
        // The float arguments are converted to fxpnm by explicit cast before being stored.
        acsai = (fxpnm)x;
        acsaj = (fxpnm)y;
    }

    public override string xklvl => fxpqt.yfrbm(44759);

    public fxpnm acsag
    {
        get => (fxpnm)hbkkf[(object)fxpqt.yfrbm(44754)];
        set => hbkkf[(object)fxpqt.yfrbm(44767)] = (object)value;
    }

    public fxpnm acsah
    {
        get => (fxpnm)hbkkf[(object)fxpqt.yfrbm(44764)];
        set => hbkkf[(object)fxpqt.yfrbm(44761)] = (object)value;
    }

    public fxpnm acsai
    {
        get => (fxpnm)hbkkf[(object)fxpqt.yfrbm(44710)];
        set => hbkkf[(object)fxpqt.yfrbm(44708)] = (object)value;
    }

    public fxpnm acsaj
    {
        get => (fxpnm)hbkkf[(object)fxpqt.yfrbm(44706)];
        set => hbkkf[(object)fxpqt.yfrbm(44704)] = (object)value;
    }

    public fxpns acsak
    {
        get => (fxpns)hbkkf[(object)fxpqt.yfrbm(44718)];
        set => hbkkf[(object)fxpqt.yfrbm(44727)] = (object)value;
    }

    public fxpnm acsal
    {
        get => (fxpnm)hbkkf[(object)fxpqt.yfrbm(44720)];
        set => hbkkf[(object)fxpqt.yfrbm(44677)] = (object)value;
    }

    public string acsam
    {
        get => (string)hbkkf[(object)fxpqt.yfrbm(44682)];
        set => hbkkf[(object)fxpqt.yfrbm(44701)] = (object)value;
    }

    public string acsan
    {
        // The first item of hbkke must be an fxpnf, or the cast throws.
        get => ((fxpnf)hbkke[0]).hxbex;
        set => ((fxpnf)hbkke[0]).hxbex = value;
    }

    public fxpnu ncpgf
    {
        // Each read builds a new wrapper, so two reads give two distinct fxpnu objects.
        get => new fxpnu((fxpne)this);
        // Assignment does not store value; it calls crags on it, passing this object.
        set => value.crags(this);
    }

    public string ncpgg
    {
        get => (string)hbkkf[(object)fxpqt.yfrbm(44384)];
        set => hbkkf[(object)fxpqt.yfrbm(44405)] = (object)value;
    }
}
