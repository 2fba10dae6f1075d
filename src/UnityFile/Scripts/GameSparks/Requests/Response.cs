// A typed server reply: what Request<> read from the reply's script data (empty on an error).
public class Response<TResponseData>
{
    readonly TResponseData responseData;

    public Response(TResponseData responseData)
    {
        this.responseData = responseData;
    }

    public TResponseData _ResponseData
    {
        get { return responseData; }
    }
}
