/*
 * A plain holder for a post's type, count, id and date text.
 */
using UnityEngine;
using LitJson;

public class Post {

    public int post_type;
    public int count;
    public int post_id;
    public string date;

    public Post()
    {
        
    }
}
