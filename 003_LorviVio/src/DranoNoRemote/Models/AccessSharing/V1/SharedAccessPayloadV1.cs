/*
 * Groups an operator record with a list of activation records.
 */
using LorviVio.Database.Models.V2;

namespace DranoNoRemote.Models.AccessSharing.V1;

public class SharedAccessPayloadV1
{
    public OperatorModelDbV2 Operator { get; set; }
    public List<ActivationModelDbV2> Activations { get; set; }
}
