/*
 * Request fields for the matching execution call: start token and client step.
 */
namespace Stage
{
  public class PartyMatchingExecTaskParam : BaseParam
  {
    public int live_start_token;

    public int client_state;
  }
}
