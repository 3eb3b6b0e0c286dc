/*
 * Converts shared-access records between model and V2 database types using Mapster, which matches
 * properties by name instead of listing them.
 */
using Mapster;
using LorviVio.Database.Models.V2.AccessSharing;
using LorviVio.Models.AccessSharing;

namespace LorviVio.Database.Mappers;

public class SharedAccessModelMapper
{
    public static SharedAccessModelDbV2 ToDb(SharedAccessModel accessModel) => accessModel.Adapt<SharedAccessModelDbV2>();
    public static SharedAccessModel FromDb(SharedAccessModelDbV2 accessModelDb) => accessModelDb.Adapt<SharedAccessModel>();
}
