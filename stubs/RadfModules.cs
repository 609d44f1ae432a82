// Stand-in for the CAD modelling engine's module assemblies, which are not in this repository.
// Each class only has to be created; the program calls nothing on it.
namespace radf_acis_cli
{
    public class RadfAcisCli
    {
    }
}

namespace radf_forcelink_cli
{
    public class RadfForcelinkCli
    {
    }
}

namespace radf_js_cli
{
    public class RadfJsCli
    {
    }
}

namespace radf_modeling_cli
{
    public class RadfModelingCli
    {
    }
}

namespace radf_sketch_cli
{
    public class RadfSketchCli
    {
    }
}
