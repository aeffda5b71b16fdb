/*
 * Parameter object holding a live detail id, start token and client step.
 */
namespace Stage
{
  public class PartyEndTaskParam : BaseParam
  {
    public int live_detail_id;

    public int live_start_token;

    public int client_state;
  }
}
