/*
 * Checks ownership by comparing a model's user with a UserModel or a Users.Ref through IsSameUser.
 */
namespace President.Models {
  internal static class IOwnedByUserExtensions {
    public static bool IsOwned(this IOwnedByUser model, UserModel user) {
      return model.user.IsSameUser(user);
    }

    public static bool IsOwned(this IOwnedByUser model, Users.Ref user) {
      return model.user.IsSameUser(user);
    }
  }
}
