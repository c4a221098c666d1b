/*
 * Builds its identity from a claim set exactly as BoardIdentity does, adding nothing.
 */
using System.IdentityModel.Claims;
namespace BoardSharedStructures.Security
{
    public class BoardSAMLIdentity : BoardIdentity
    {
        public BoardSAMLIdentity(ClaimSet claimset)
            : base(claimset)
        {
        }
    }
}
