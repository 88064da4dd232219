{
  "moreGames": [
    [
      "Cube Run",
      "Run the cubes",
      "cube_run",
      "https://play.google.com/store/apps/details?id=com.example.cuberun"
    ],
    [
      "Sky Hop",
      "Hop from cloud to cloud",
      "sky_hop",
      "https://play.google.com/store/apps/details?id=com.example.skyhop"
    ],
    [
      "Ball Drop",
      "Drop the ball through the rings",
      "ball_drop",
      "https://play.google.com/store/apps/details?id=com.example.balldrop"
    ]
  ]
}
