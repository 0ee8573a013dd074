/*
 * View model exposing three commands, On10, On15 and On20, for an age input view; each is built
 * from an empty lambda.
 */
using UnityEngine;

namespace President.ViewModels
{
  public class AgeInputViewModel : BasicViewModel
  {

    public Command On10 = new Command(() =>
      {
      });

    public Command On15 = new Command(() =>
      {
      });

    public Command On20 = new Command(() =>
      {
      });
  }

}
